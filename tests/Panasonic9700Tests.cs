using System;
using System.IO;
using System.Xml;
using AllaTo.Framework.Panasonic9700.Data;
using AllaTo.Framework.SqlServerCeUtilities;
using Xunit;

namespace AllaTo.Tests
{
    public class Panasonic9700Tests : DataFileTests
    {
        internal static Panasonic9700FrameworkConfiguration Load(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            var configuration = new Panasonic9700FrameworkConfiguration();
            configuration.LoadFromXml(doc.DocumentElement);
            return configuration;
        }

        [Fact]
        public void LocalBufferIsCreatedOnceResetEmptyAndDeleted()
        {
            var buffer = new Panasonic9700LocalBufferDatabase();
            buffer.CreateOrUpdateDatabase(ConnectionString);
            Assert.Equal(VersionCheck.Equal, new DatabaseUtils(ConnectionString).GetDatabaseSchemaVersion(new Version("1.0.0.0")));
            new DatabaseUtils(ConnectionString).RunScript("INSERT INTO ClientConfig (Property, Value) VALUES ('a', 'b')");

            buffer.CreateOrUpdateDatabase(ConnectionString);
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM ClientConfig"));
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM _AppInfo"));

            buffer.ResetDatabase(ConnectionString);
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM ClientConfig"));
            Assert.Equal(VersionCheck.Equal, new DatabaseUtils(ConnectionString).GetDatabaseSchemaVersion(new Version("1.0.0.0")));

            buffer.DeleteDatabase(ConnectionString);
            Assert.False(File.Exists(_file));
        }

        [Fact]
        public void LoadFromXmlReadsEveryAttribute()
        {
            var c = Load("<input id='in1' localBufferConnectionString='Data Source=b.sdf' panasonicConnectionString='src' " +
                "outputConnectionString='out' outputCommand='cmd' attendanceSendMaxCount='1' transactionSendMaxCount='2' " +
                "employeeSendMaxCount='3' initialRecalcualtionRangeInDays='4' dictionaryDataLifeTimeInHours='5' " +
                "attendanceOverlapInSeconds='6' tranactionOverlapInSeconds='7' attendanceInterval='8' employeeInterval='9' " +
                "deviceInterval='10' transactionInterval='11' deviceStartAtOnce='false' employeeStartAtOnce='false' " +
                "transactionStartAtOnce='true' attendanceStartAtOnce='false'/>");
            Assert.Equal(new object[] { "in1", "Data Source=b.sdf", "src", "out", "cmd", 1, 2, 3, 4, 5 },
                new object[] { c.InputId, c.LocalBufferConnectionString, c.SourceConnectionString, c.OutputConnectionString, c.OutputCommand,
                    c.AttendanceSendMaxCount, c.TransactionSendMaxCount, c.EmployeeSendMaxCount, c.InitialRecalcualtionRangeInDays, c.DictionaryDataLifeTimeInHours });
            Assert.Equal(new[] { 6d, 7, 8, 9, 10, 11 },
                new[] { c.AttendanceOverlapInSeconds, c.TransactionOverlapInSeconds, c.AttendanceInterval, c.EmployeeInterval, c.DeviceInterval, c.TransactionInterval });
            Assert.Equal(new[] { false, false, true, false },
                new[] { c.DeviceStartAtOnce, c.EmployeeStartAtOnce, c.TransactionStartAtOnce, c.AttendanceStartAtOnce });
        }

        [Fact]
        public void LoadFromXmlTakesDefaultsWhenAbsentAndZeroWhenUnparsable()
        {
            var c = Load("<input/>");
            Assert.Equal(new object[] { null, null, null, null, null, 50, 50, 200, 7, 24 },
                new object[] { c.InputId, c.LocalBufferConnectionString, c.SourceConnectionString, c.OutputConnectionString, c.OutputCommand,
                    c.AttendanceSendMaxCount, c.TransactionSendMaxCount, c.EmployeeSendMaxCount, c.InitialRecalcualtionRangeInDays, c.DictionaryDataLifeTimeInHours });
            Assert.Equal(new[] { 43200d, 300, 300000, 3600000, 3600000, 5000 },
                new[] { c.AttendanceOverlapInSeconds, c.TransactionOverlapInSeconds, c.AttendanceInterval, c.EmployeeInterval, c.DeviceInterval, c.TransactionInterval });
            Assert.Equal(new[] { true, true, false, true },
                new[] { c.DeviceStartAtOnce, c.EmployeeStartAtOnce, c.TransactionStartAtOnce, c.AttendanceStartAtOnce });

            c = Load("<input transactionSendMaxCount='abc' transactionInterval='x' deviceStartAtOnce='1'/>");
            Assert.Equal(0, c.TransactionSendMaxCount);
            Assert.Equal(0d, c.TransactionInterval);
            Assert.False(c.DeviceStartAtOnce);
        }
    }
}
