using System;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Xml.Linq;
using AllaTo.SBIServiceClient;
using UglyToad.PdfPig;
using Xunit;

namespace AllaTo.Tests
{
    public class SBIServiceClientTests
    {
        private const string Data = @"<data storeNumber=""12"" terminalId=""3"">
  <updateHost>
    <insert table=""dalesjrh"" transno=""7"" />
    <insert table=""dalesjrd"" pluno=""100"" seqno=""1"" />
    <insert table=""REPORT"" reportname=""Daily"" reporttext=""Daily total&#10;Sales 12.50"" />
  </updateHost>
  <synchHost>
    <table name=""dalesjrd""><record pluno=""200"" plu-desc=""Cola"" /></table>
    <table name=""REPORT""><record reportname=""Hourly"" reporttext=""Hour 10"" /></table>
  </synchHost>
</data>";

        private static List<string> Run(SubscriberManager manager, string data)
        {
            var messages = new List<string>();
            manager.OnLogMessage += (sender, message, isError) => messages.Add((isError ? "E " : "I ") + message);
            manager.DataUpdate(data);
            return messages;
        }

        private static SubscriberManager Manager(string pdfOutDir, bool pdfReportsEnabled, string url = "http://127.0.0.1:9/EZWebService.asmx",
                                                 string address = "net.tcp://127.0.0.1:9/SBIServiceSubscriber") =>
            new SubscriberManager(address, "made-up-key", url, "SetLicenseStatus", pdfOutDir,
                                  new Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301"), new Guid("6f9619ff-8b86-d011-b42d-00c04fc964ff"), false, pdfReportsEnabled);

        [Fact]
        public void DataUpdateLogsTranslatedTablesAndWritesAPdfPerReportWhenEnabled()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            try
            {
                var messages = Run(Manager(dir, true), Data);
                Assert.Contains(messages, m => m.StartsWith("I Table dalesjrd, 2 rows:") && m.Contains("<pluN>200</pluN>") && m.Contains("<plu-desc>100</plu-desc>"));
                Assert.Contains(messages, m => m.StartsWith("I Table dalesjrh, 1 rows:") && m.Contains("<taxamt-e>0</taxamt-e>"));
                using (var pdf = PdfDocument.Open(Path.Combine(dir, "Daily.pdf")))
                    Assert.Contains("Sales 12.50", pdf.GetPage(1).Text);
                Assert.True(File.Exists(Path.Combine(dir, "Hourly.pdf")));

                Assert.DoesNotContain(Run(Manager(dir + "-off", false), Data), m => m.StartsWith("E "));
                Assert.False(Directory.Exists(dir + "-off"));
            }
            finally
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void StartRegistersAndTheRefusalIsLoggedAndRecordedThroughTheWebService()
        {
            var address = SBIServiceTests.FreeAddress("SBIServiceSubscriber");
            var host = new ServiceHost(typeof(SBIService.SBIServiceSubscriber));
            host.AddServiceEndpoint(typeof(SBIService.ISBIServiceSubscriber), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            try
            {
                using (var service = new EZWebServiceStandIn())
                {
                    var manager = Manager(Path.GetTempPath(), false, service.Url, address.ToString());
                    var errors = new BlockingCollection<string>();
                    manager.OnLogMessage += (sender, message, isError) => { if (isError) errors.Add(message); };
                    manager.Start();
                    string error;
                    Assert.True(errors.TryTake(out error, 15000));
                    Assert.Equal("Registration refused: the licence key is not valid", error);
                    string line = service.Lines().Single();
                    Assert.StartsWith("Fill\tEXEC SetLicenseStatus\t@ControllerId=3f2504e0-4f89-11d3-9a0c-0305e82c3301\t@RegisterId=6f9619ff-8b86-d011-b42d-00c04fc964ff" +
                                      "\t@IsValid=false\t@ExpirationDate=0001-01-01T00:00:00\t@LicenseKey=made-up-key\t@Index=", line);
                    Assert.EndsWith("\ttimeout=60", line);
                }
            }
            finally
            {
                host.Abort();
            }
        }

        [Fact]
        public void HeartbeatIsLoggedAndBadDataIsAnError()
        {
            Assert.Equal("I Heartbeat at 10:00", Run(Manager(Path.GetTempPath(), false), "<sbiHeartbeat timeOfDay=\"10:00\" />").Single());
            Assert.StartsWith("E Error handling", Run(Manager(Path.GetTempPath(), false), "<data />").Single());
        }

        [Fact]
        public void TranslatorReadsTheSameInputAlikeInEachForm()
        {
            List<KeyValuePair<string, string>> reports;
            Dictionary<string, XElement> tables;
            var data = XElement.Parse(Data);
            SubscriberTranslator.ProcessData(data, out reports, out tables);

            Assert.Equal(new[] { "Daily", "Hourly" }, reports.Select(r => r.Key));
            Assert.Equal(reports, SubscriberTranslator.ReportData(data));
            Assert.Equal(new[] { "dalesjrh", "dalesjrd" }, tables.Keys);
            Assert.Equal("<dalesjrhRow><transN>7</transN><taxamt-e>0</taxamt-e><taxamt-f>0</taxamt-f><storeN>12</storeN><regN>3</regN></dalesjrhRow>",
                         tables["dalesjrh"].Elements().Single().ToString(SaveOptions.DisableFormatting));
            Assert.Equal("<dalesjrdRow><pluN>200</pluN><plu-desc>Cola</plu-desc><storeN>12</storeN><regN>3</regN></dalesjrdRow>",
                         tables["dalesjrd"].Elements().Last().ToString(SaveOptions.DisableFormatting));

            var tableData = SubscriberTranslator.TableData(data);
            var translated = SubscriberTranslator.Translate(data);
            foreach (var table in tables)
            {
                Assert.Equal(table.Value.ToString(), tableData[table.Key].ToString());
                Assert.Equal(table.Value.ToString(), translated[table.Key].ToString());
            }
            Assert.Equal(2, translated["REPORT"].Elements("reportRow").Count());
        }

        private static string Runner(params string[] args)
        {
            var main = Assembly.Load("AllaTo.SBIServiceClientRunner").GetType("AllaTo.SBIServiceClientRunner.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void RunnerReportsMissingOrInvalidOptionsAndShowsHelp()
        {
            var given = new[] { "-a", "net.tcp://127.0.0.1:9/s", "-k", "made-up-key", "-lscs", "http://127.0.0.1:9/", "-lspname", "p", "-o", "out", "-e", "false" };
            Assert.Equal("Missing or invalid required option -rid", Runner(given.Concat(new[] { "-cid", Guid.NewGuid().ToString() }).ToArray()).Trim());
            Assert.Equal("Missing or invalid required option -cid",
                         Runner(given.Concat(new[] { "-cid", "nope", "-rid", Guid.NewGuid().ToString() }).ToArray()).Trim());
            Assert.Equal("Missing or invalid required option -rid",
                         Runner(given.Concat(new[] { "-cid", Guid.NewGuid().ToString(), "-rid", "nope" }).ToArray()).Trim());
            var help = Runner("-?");
            Assert.Contains("-o, --pdfoutdir=VALUE", help);
            Assert.Contains("Show the help", help);

            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AllaTo.SBIServiceClientRunner.exe");
            var run = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" -k made-up-key --lscs=Password=pw -rid 1") { UseShellExecute = false, RedirectStandardOutput = true });
            string log = run.StandardOutput.ReadToEnd();
            run.WaitForExit();
            Assert.Contains("Arguments: -k;***;--lscs=***;-rid;1", log);
        }
    }
}
