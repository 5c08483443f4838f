using System.Diagnostics;

namespace EZLogger
{
    internal static class Helper
    {
        /// <summary>Registers the event source for the event log, unless it is registered already.</summary>
        public static void CreateEventLog(string logName, string source)
        {
            if (!EventLog.SourceExists(source))
            {
                EventLog.CreateEventSource(source, logName);
            }
        }
    }
}
