using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using AllaTo.Framework;
using AllaTo.Framework.Panasonic9700.Castle;
using AllaTo.Framework.Panasonic9700.Data;
using AllaTo.Framework.Panasonic9700.Fetchers;
using AllaTo.Framework.Util;
using Xunit;

namespace AllaTo.Tests
{
    public class Panasonic9700ConnectorTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdf");

        public void Dispose()
        {
            File.Delete(_file);
        }

        private static XmlElement Xml(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        private XmlElement Configuration(string output, string more = "")
        {
            return Xml("<input localBufferConnectionString='Data Source=" + _file + "' outputConnectionString='" + output +
                "' outputCommand='ImportRawData' transactionInterval='100' attendanceInterval='100' employeeInterval='100' deviceInterval='100' " + more + "/>");
        }

        private object Buffer(string sql, string rawData = null)
        {
            using (var con = new SqlCeConnection("Data Source=" + _file))
            {
                con.Open();
                var command = new SqlCeCommand(sql, con);
                command.Parameters.AddWithValue("@RawData", rawData);
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void FactoryFrameworkSendsEachBufferedRowOnce()
        {
            using (var service = new EZWebServiceStandIn())
            {
                IFramework framework = new Panasonic9700FrameworkFactory(Configuration(service.Url)) { StoreId = "1" }.Create();
                framework.Init();
                foreach (string table in new[] { "Transactions", "Attendance", "Employees", "Devices" })
                    Buffer("INSERT INTO " + table + " (RawData) VALUES (@RawData)", table + " row");
                framework.Start();
                service.Lines(4);
                Thread.Sleep(500);
                framework.Stop();

                Assert.Equal(new[] { "Attendance row", "Devices row", "Employees row", "Transactions row" },
                    service.Lines().Select(l => l.Split('\t')).Where(f => f[1] == "EXEC ImportRawData").Select(f => f[2].Substring("@RawData=".Length)).OrderBy(r => r));
                Assert.Equal(0, Buffer("SELECT COUNT(*) FROM Transactions WHERE Pushed = 0"));
            }
        }

        [Fact]
        public void FailedOutputLeavesTheRowsForTheNextRunAtMostSendMaxCountEach()
        {
            new Panasonic9700LocalBufferDatabase().CreateOrUpdateDatabase("Data Source=" + _file);
            Buffer("INSERT INTO Transactions (RawData) VALUES (@RawData)", "t1");
            Buffer("INSERT INTO Transactions (RawData) VALUES (@RawData)", "t2");
            var down = new Panasonic9700FrameworkConfiguration();
            down.LoadFromXml(Configuration("http://127.0.0.1:9/EZWebService.asmx", "transactionSendMaxCount='1'"));
            new TransactionSender(down, new WebServiceOutputCommand(down)).DoWork();
            Assert.Equal(2, Buffer("SELECT COUNT(*) FROM Transactions WHERE Pushed = 0"));

            using (var service = new EZWebServiceStandIn())
            {
                var up = new Panasonic9700FrameworkConfiguration();
                up.LoadFromXml(Configuration(service.Url, "transactionSendMaxCount='1'"));
                new TransactionSender(up, new WebServiceOutputCommand(up)).DoWork();
                Assert.Equal(1, Buffer("SELECT COUNT(*) FROM Transactions WHERE Pushed = 0"));
                new TransactionSender(up, new WebServiceOutputCommand(up)).DoWork();
                Assert.Equal(new[] { "Fill\tEXEC ImportRawData\t@RawData=t1\ttimeout=15", "Fill\tEXEC ImportRawData\t@RawData=t2\ttimeout=15" }, service.Lines(2));
                Assert.Equal(0, Buffer("SELECT COUNT(*) FROM Transactions WHERE Pushed = 0"));
            }
        }

        [Theory]
        [InlineData("Data Source=127.0.0.1;Initial Catalog=Output;Integrated Security=True", typeof(SqlOutputCommand))]
        [InlineData("http://127.0.0.1:18299/EZWebService.asmx", typeof(WebServiceOutputCommand))]
        public void OutputCommandFollowsTheOutputConnectionString(string output, Type expected)
        {
            var configuration = new Panasonic9700FrameworkConfiguration();
            configuration.LoadFromXml(Configuration(output));
            Assert.IsType(expected, Bootstrapper.BootstrapContainer(configuration).Resolve<IOutputCommand>());
        }

        [Fact]
        public void FetchersHandBackTheCallersTableAndRefuseTheRest()
        {
            foreach (IDataFetcher fetcher in new IDataFetcher[] { new FetchAttendance(), new FetchDevices(), new FetchEmployee() })
            {
                var table = new DataTable();
                Assert.Same(table, fetcher.Fetch(table));
                Assert.Throws<NotSupportedException>(() => fetcher.Fetch());
                Assert.Throws<NotSupportedException>(() => fetcher.Update(table));
            }
        }
    }
}
