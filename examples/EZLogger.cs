using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;

namespace Examples
{
    /// <summary>
    /// EZLogger: builds a Logger from the XML config file given (EZLogger/logger.config), logs a
    /// message, an exception with its inner one and a web message, and prints where each went.
    /// Run with MONO_EVENTLOG_TYPE=local:FOLDER and the SQL web service stand-in running.
    /// </summary>
    public static class Logger
    {
        public static void Run(string[] args)
        {
            var config = new XmlDocument();
            config.Load(args.Length > 0 ? args[0] : "EZLogger/logger.config");
            using (var logger = new EZLogger.Logger(config.DocumentElement))
            {
                logger.Log(EZLogger.Logger.CODE_DEFAULT_INFO, "Hello from the EZLogger example");
                logger.Log(EZLogger.Logger.CODE_DEFAULT_ERROR, "Reading failed", new InvalidOperationException("outer", new IOException("inner")));
                logger.LogToWeb(EZLogger.Logger.CODE_DEFAULT_WARNING, "Web", "A message for the web queue", EventLogEntryType.Warning);
                Console.WriteLine("event log targets: " + logger.GetEventLogs().Trim());
                // Lets the web worker send its queue before Dispose stops it.
                Thread.Sleep(1500);
            }

            string folder = Path.GetDirectoryName(typeof(EZLogger.Logger).Assembly.Location);
            Console.WriteLine("console: the lines above");
            foreach (var file in Directory.GetFiles(folder, "*ezlogger*"))
            {
                Console.WriteLine("file: " + file);
            }
            Console.WriteLine("event log: " + Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE"));
            Console.WriteLine("web: the SQL web service's journal");
        }
    }
}
