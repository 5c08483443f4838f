using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace AllaTo.Tests
{
    public class AlertSenderTests
    {
        /// <summary>Runs the alert sender in a folder whose service.config has two appenders at the stand-in.</summary>
        private static string[] Send(string arguments)
        {
            using (var service = new EZWebServiceStandIn())
            {
                string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
                Func<string, string, XElement> appender = (name, command) => new XElement("appender", new XAttribute("name", name),
                    Param("ServiceConnectionString", service.Url), Param("CommandText", command), Param("WsTimeout", "30"), Param("DbConnectionTimeout", "15"));
                new XElement("configuration", new XElement("log4net", appender("Support", "LogAlert @LogMessage"), appender("Other", "OtherAlert @LogMessage")))
                    .Save(Path.Combine(folder, "service.config"));
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AllaTo.AlertSender.exe");
                var run = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { UseShellExecute = false, WorkingDirectory = folder });
                run.WaitForExit(60000);
                Directory.Delete(folder, true);
                return service.Lines();
            }
        }

        private static XElement Param(string name, string value)
        {
            return new XElement("param", new XAttribute("name", name), new XAttribute("value", value));
        }

        [Fact]
        public void WithoutArgumentsSendsAlertUnknownToSupport()
        {
            string[] call = Send("")[0].Split('\t');
            Assert.Equal("EXEC LogAlert @LogMessage", call[1]);
            var alert = XElement.Parse(call[2].Substring("@LogMessage=".Length).Replace("\\n", "\n"));
            Assert.NotNull(alert.Attribute("ts_utc"));
            Assert.Equal(Environment.MachineName, (string)alert.Attribute("computer_name"));
            Assert.Matches(@"^\d+\.\d+\.\d+\.\d+$", (string)alert.Attribute("ip_local"));
            Assert.Equal("1", (string)alert.Element("alert").Attribute("count"));
            Assert.Equal("AlertUnknown", (string)alert.Element("alert").Attribute("name"));
        }

        [Fact]
        public void SecondArgumentPicksTheAppender()
        {
            Assert.StartsWith("Fill\tEXEC OtherAlert @LogMessage\t@LogMessage=<alerts", Send("AlertUnknown Other")[0]);
        }
    }
}
