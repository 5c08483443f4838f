using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EZWebserviceWrapper;
using Xunit;

namespace AllaTo.Tests
{
    /// <summary>The SQL web service stand-in (stubs/EZWebService) on a free port, with its journal.</summary>
    public sealed class EZWebServiceStandIn : IDisposable
    {
        private readonly Process process;

        public EZWebServiceStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/EZWebService.asmx";
            Journal = Path.GetTempFileName();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EZWebService.exe");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " \"" + Journal + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            process.StandardOutput.ReadLine();
        }

        public string Url { get; }
        public string Journal { get; }

        /// <summary>The journal's lines, once at least count of them are there (or after 10 s).</summary>
        public string[] Lines(int count = 1)
        {
            for (int i = 0; i < 100 && File.ReadAllLines(Journal).Length < count; i++) Thread.Sleep(100);
            return File.ReadAllLines(Journal);
        }

        public void Dispose()
        {
            process.Kill();
            File.Delete(Journal);
        }
    }

    public class EZWebserviceWrapperTests
    {
        [Fact]
        public void CommandCarriesItsTextAndParametersToTheService()
        {
            using (var service = new EZWebServiceStandIn())
            {
                var command = new WebServiceCommand(service.Url, "EXEC LogAlert", 30, 15);
                command.InitializeWSDataSet();
                command.Parameters.Add(new WSDBParameter("@LogMessage", "<a>\n<b/></a>", SqlDbType.VarChar, ParameterDirection.Input, 8000));
                command.Parameters.Add(new WSDBParameter("@Id", 7, SqlDbType.Int, ParameterDirection.Input, 4));
                command.Execute();
                Assert.Equal("Fill\tEXEC LogAlert\t@LogMessage=<a>\\n<b/></a>\t@Id=7\ttimeout=15", service.Lines().Single());
                Assert.Empty(command.WSDataSet.Tables);
            }
        }

        [Fact]
        public void AsyncCommandReturnsAtOnceAndReachesTheService()
        {
            using (var service = new EZWebServiceStandIn())
            {
                var command = new WebServiceCommand(service.Url, "LogMessage", 30, 20, true);
                command.Parameters.Add(new WSDBParameter { Name = "@LogMessage", Type = "string", Direction = ParameterDirection.Input, Value = "m1" });
                command.InitializeWSDataSet();
                command.Execute();
                Assert.Equal("Fill\tLogMessage\t@LogMessage=m1\ttimeout=20", service.Lines().Single());
            }
        }

        [Fact]
        public void UnreachableServiceThrowsFromExecute()
        {
            var command = new WebServiceCommand("http://127.0.0.1:9/EZWebService.asmx", "EXEC LogMessage", 5, 5);
            command.InitializeWSDataSet();
            Assert.Throws<WebException>(() => command.Execute());
        }
    }
}
