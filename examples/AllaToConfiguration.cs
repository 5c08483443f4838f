using System;
using System.Xml;
using allaToConfiguration;

namespace Examples
{
    /// <summary>allaToConfiguration: reads a schedule element and tells whether it runs today.</summary>
    public static class Schedule
    {
        public static void Run(string[] args)
        {
            var doc = new XmlDocument();
            doc.LoadXml(args.Length > 0 ? args[0] : "<schedule mode='interval' daysFilter='mon|wen|fri' date='-1' time='08:00:00' interval='15m' enabled='true'/>");
            var schedule = new ScheduleConfiguration(doc.DocumentElement);
            Console.WriteLine("enabled: " + schedule.Enabled);
            Console.WriteLine("period (ms): " + schedule.Period);
            Console.WriteLine("runs today (" + DateTime.Now.DayOfWeek + "): " + schedule.MatchFilterCriteria);
        }
    }
}
