using System;
using System.Data;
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
    public class Panasonic9700ConnectorTests : DataFileTests
    {
        private string Configuration(string output, string more = "")
        {
            return "<input localBufferConnectionString='Data Source=" + _file + "' outputConnectionString='" + output +
                "' outputCommand='ImportRawData' transactionInterval='100' attendanceInterval='100' employeeInterval='100' deviceInterval='100' " + more + "/>";
        }

        [Fact]
        public void FactoryFrameworkSendsEachBufferedRowOnce()
        {
            using (var service = new EZWebServiceStandIn())
            {
                var xml = new XmlDocument();
                xml.LoadXml(Configuration(service.Url));
                IFramework framework = new Panasonic9700FrameworkFactory(xml.DocumentElement) { StoreId = "1" }.Create();
                framework.Init();
                foreach (string table in new[] { "Transactions", "Attendance", "Employees", "Devices" })
                    Scalar("INSERT INTO " + table + " (RawData) VALUES (@RawData)", table + " row");
                framework.Start();
                service.Lines(4);
                Thread.Sleep(500);
                framework.Stop();

                Assert.Equal(new[] { "Attendance row", "Devices row", "Employees row", "Transactions row" },
                    service.Lines().Select(l => l.Split('\t')).Where(f => f[1] == "EXEC ImportRawData @RawData").Select(f => f[2].Substring("@RawData=".Length)).OrderBy(r => r));
                Assert.Equal(0, Scalar("SELECT COUNT(*) FROM Transactions WHERE Pushed = 0"));
            }
        }

        [Fact]
        public void FailedOutputLeavesTheRowsForTheNextRunAtMostSendMaxCountEach()
        {
            new Panasonic9700LocalBufferDatabase().CreateOrUpdateDatabase(ConnectionString);
            Scalar("INSERT INTO Transactions (RawData) VALUES (@RawData)", "t1");
            Scalar("INSERT INTO Transactions (RawData) VALUES (@RawData)", "t2");
            var down = Panasonic9700Tests.Load(Configuration("http://127.0.0.1:9/EZWebService.asmx", "transactionSendMaxCount='1'"));
            new TransactionSender(down, new WebServiceOutputCommand(down)).DoWork();
            Assert.Equal(2, Scalar("SELECT COUNT(*) FROM Transactions WHERE Pushed = 0"));

            using (var service = new EZWebServiceStandIn())
            {
                var up = Panasonic9700Tests.Load(Configuration(service.Url, "transactionSendMaxCount='1'"));
                new TransactionSender(up, new WebServiceOutputCommand(up)).DoWork();
                Assert.Equal(1, Scalar("SELECT COUNT(*) FROM Transactions WHERE Pushed = 0"));
                new TransactionSender(up, new WebServiceOutputCommand(up)).DoWork();
                Assert.Equal(new[] { "Fill\tEXEC ImportRawData @RawData\t@RawData=t1\ttimeout=15", "Fill\tEXEC ImportRawData @RawData\t@RawData=t2\ttimeout=15" }, service.Lines(2));
                Assert.Equal(0, Scalar("SELECT COUNT(*) FROM Transactions WHERE Pushed = 0"));
            }
        }

        [Theory]
        [InlineData("Data Source=127.0.0.1;Initial Catalog=Output;Integrated Security=True", typeof(SqlOutputCommand))]
        [InlineData("http://127.0.0.1:18299/EZWebService.asmx", typeof(WebServiceOutputCommand))]
        public void OutputCommandFollowsTheOutputConnectionString(string output, Type expected)
        {
            Assert.IsType(expected, Bootstrapper.BootstrapContainer(Panasonic9700Tests.Load(Configuration(output))).Resolve<IOutputCommand>());
        }
    }
}
