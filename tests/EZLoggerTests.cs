using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Appenders;
using App.ZipFileLogging;
using EZLogger;
using Xunit;

namespace AllaTo.Tests
{
    public class EZLoggerTests
    {
        private static readonly string Bin = Path.GetDirectoryName(typeof(Logger).Assembly.Location);

        private static Logger Build(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return new Logger(doc.DocumentElement);
        }

        private static string Console(Action action)
        {
            var output = new StringWriter();
            var before = System.Console.Out;
            System.Console.SetOut(output);
            try { action(); } finally { System.Console.SetOut(before); }
            return output.ToString();
        }

        [Fact]
        public void LoggerFromXmlWritesEachEnabledKind()
        {
            string id = Guid.NewGuid().ToString("N"), folder = Path.Combine(Path.GetTempPath(), id);
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder + "events");
            using (var service = new EZWebServiceStandIn())
            {
                var logger = Build("<logger console='true' file='true' eventLog='true' database='true'><targets><consoleLog name='c'/>" +
                    "<fileLog2 name='d' directory='" + folder + "' prefix='" + id + "' suffix='.log' maxFiles='5' webRoot='false' maxBytes='100000'/>" +
                    "<fileLog name='z' file='" + id + ".log' maxLogSize='512' maxZipSize='1024'/>" +
                    "<eventLog name='e' log='" + id + "' source='" + id + "s' maxLength='4000' overflow='0' retention='7' maxSize='1024' includeTypes='Error,Information'/>" +
                    "<webLog name='w' url='" + service.Url + "' command='LogMessage'/></targets></logger>");
                string console = Console(() =>
                {
                    logger.Log(Logger.CODE_DEFAULT_INFO, "first");
                    logger.Log(Logger.CODE_DEFAULT_ERROR, "second", new InvalidOperationException("outer", new IOException("inner")));
                    logger.LogToWeb(Logger.CODE_DEFAULT_WARNING, "third", "to the web", EventLogEntryType.Warning);
                });
                Assert.Contains("first", console);
                Assert.Contains("outer (InvalidOperationException)", console);
                Assert.Contains("inner (IOException)", console);
                Assert.Contains("to the web", console);
                Assert.Equal(id + Environment.NewLine, logger.GetEventLogs());

                string journal = service.Lines().Single();
                logger.Dispose();
                Assert.Equal("Fill\tLogMessage\t@LogMessage=" + Convert.ToBase64String(Encoding.ASCII.GetBytes("to the web")) + "\ttimeout=60", journal);

                // Only the Error and Information entries pass the event log target's type filter.
                Assert.Equal(2, Directory.GetFiles(Path.Combine(folder + "events", id)).Length);
                Assert.Equal(3, File.ReadAllLines(Path.Combine(Bin, id + ".log")).Length);
                string dailyFile = Directory.GetFiles(Path.GetTempPath(), "*" + id + "*.log").Single(), daily = File.ReadAllText(dailyFile);
                File.Delete(dailyFile);
                Assert.Contains("first", daily);
                Assert.Contains("inner (IOException)", daily);
                File.Delete(Path.Combine(Bin, id + ".log"));
            }
        }

        [Fact]
        public void CodeFiltersAndSwitchesKeepMessagesFromATarget()
        {
            var target = new ConsoleLogTarget("c", new[] { "a", "b" }, new[] { "b" });
            string console = Console(() =>
            {
                target.Log("a", "included", "");
                target.Log("b", "excluded", "");
                target.Log("c", "not-included", "");
                Build("<logger console='false'><targets><consoleLog name='c'/></targets></logger>").Log("x", "switched-off");
            });
            Assert.Contains("included", console);
            Assert.DoesNotContain("excluded", console);
            Assert.DoesNotContain("not-included", console);
            Assert.DoesNotContain("switched-off", console);
        }

        [Fact]
        public void ZipRotationFailsOnTheLockedComponentAndSavesTheReason()
        {
            string id = Guid.NewGuid().ToString("N"), error = Path.Combine(Bin, "error.xml");
            var target = new ZipFileLogger("z", id + ".log", "0", "1024", null, null);
            target.Log("a", "one", "");
            string[] before = Directory.GetFiles(Bin);
            target.Log("a", "two", "");
            Assert.Contains("locked", File.ReadAllText(error));
            Assert.False(File.Exists(Path.Combine(Bin, id + ".zip")));
            Assert.Single(File.ReadAllLines(Path.Combine(Bin, id + ".log")));
            // The first line, not archived, stays in the renamed file.
            string kept = Directory.GetFiles(Bin).Except(before).Single(f => f != error);
            Assert.Single(File.ReadAllLines(kept));
            File.Delete(kept);
            File.Delete(Path.Combine(Bin, id + ".log"));
        }
    }
}
