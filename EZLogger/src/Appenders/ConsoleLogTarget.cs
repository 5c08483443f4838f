using System;
using System.Diagnostics;
using Filters;

namespace Appenders
{
    /// <summary>Writes each message that passes the code filters to the console, one line each.</summary>
    internal class ConsoleLogTarget : LogTarget
    {
        public static string ConsoleLogKind = "consoleLog";

        public ConsoleLogTarget(string name, Array includeCodes, Array excludeCodes) : base(name, includeCodes, excludeCodes)
        {
        }

        public override void Log(string code, string category, string message, EventLogEntryType entryType)
        {
            if (MatchInclusiveCodeFilter(code) && !MatchExclusiveCodeFilter(code))
            {
                Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2} {3} {4}", DateTime.Now, code, entryType, category, message);
            }
        }
    }
}
