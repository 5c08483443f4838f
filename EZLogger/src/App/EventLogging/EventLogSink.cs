/*
 * Writes log entries to a Windows event log under a configured source, filtering first by code
 * through the base class and then by entry type. The constructor parses its string settings, fills
 * the type lists, asks a helper to create the log and source, and sets the log's overflow policy
 * and maximum size; a failure in that setup is reported to the event log instead of thrown. Log
 * then formats, truncates and writes each entry that passes both filters, holding a lock on the
 * instance.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace App.EventLogging
{
    class EventLogSink : Filters.LogTarget
    {
        public static string DefaultLogKind = "eventLog";

        private string logName;
        private string source;
        /// <summary>
        /// An entry is written only if its type is in inclusiveTypes and not in exclusiveTypes, so
        /// an empty inclusive list blocks every entry.
        /// </summary>
        private List<EventLogEntryType> inclusiveTypes = new List<EventLogEntryType>();
        private List<EventLogEntryType> exclusiveTypes = new List<EventLogEntryType>();
        private int maxMessageLength;
        private OverflowAction overflowAction;
        private int retentionDays;
        private int maxKilobytes;

        public EventLogSink(string targetName, string eventLogName, string eventSource, string maxLength, int overflow, string retention, string maxSize, Array includeCodes, Array excludeCodes, Array includeTypes, Array excludeTypes)
            : base(targetName, includeCodes, excludeCodes)
        {
            logName = eventLogName;
            source = eventSource;
            maxMessageLength = int.Parse(maxLength);
            overflowAction = (OverflowAction)overflow;
            retentionDays = int.Parse(retention);
            maxKilobytes = int.Parse(maxSize);

            // A null array leaves the list empty; the copy into a typed array fails if an element
            // cannot be stored as an EventLogEntryType.
            if (includeTypes != null)
            {
                EventLogEntryType[] types = new EventLogEntryType[includeTypes.Length];
                includeTypes.CopyTo(types, 0);
                inclusiveTypes.InsertRange(0, types);
            }

            if (excludeTypes != null)
            {
                EventLogEntryType[] types = new EventLogEntryType[excludeTypes.Length];
                excludeTypes.CopyTo(types, 0);
                exclusiveTypes.InsertRange(0, types);
            }

            try
            {
                EZLogger.Helper.CreateEventLog(eventLogName, eventSource);

                // This EventLog instance only applies the overflow policy and maximum size and is
                // disposed straight after.
                using (EventLog eventLog = new EventLog(eventLogName))
                {
                    eventLog.ModifyOverflowPolicy(overflowAction, retentionDays);
                    eventLog.MaximumKilobytes = maxKilobytes;
                }
            }

            catch (Exception ex)
            {
                // Any setup failure is written as an Error entry with the exception message under
                // the source name Application, and the sink is still constructed.
                EventLog.WriteEntry("Application", ex.Message, EventLogEntryType.Error);
            }
        }

        public string LogName { get { return logName; } }
        public string Source { get { return source; } }

        public int MaxMessageLength { get { return maxMessageLength; } }

        public OverflowAction OverflowAction { get { return overflowAction; } }
        public int RetentionDays { get { return retentionDays; } }
        public int MaxKilobytes { get { return maxKilobytes; } }

        /// <summary>
        /// These return the live lists, so a caller can change which types pass.
        /// </summary>
        public List<EventLogEntryType> InclusiveTypes { get { return inclusiveTypes; } }
        public List<EventLogEntryType> ExclusiveTypes { get { return exclusiveTypes; } }

        public override void Log(string code, string category, string message, EventLogEntryType entryType)
        {
            lock (this)
            {
                // Code filters are checked before type filters, and both must pass.
                if (MatchInclusiveCodeFilter(code) && !MatchExclusiveCodeFilter(code))
                {
                    if (InclusiveTypes.Contains(entryType) && !this.ExclusiveTypes.Contains(entryType))
                    {
                        string text = string.Format(StringDecoder.AGQ47WDi("WwB7ADAAfQBdACAAewAxAH0AewAyAH0AewAzAH0AIAB7ADQAfQA="), code
                            , StringDecoder.AGQ47WDi("ewA=")
                            , category
                            , StringDecoder.AGQ47WDi("fQA=")
                            , message);

                        // Example: with maxMessageLength 100, a 130-character text is cut to its
                        // first 100 characters, so the end of the message is lost.
                        if (text.Length > this.maxMessageLength)
                        {
                            text = text.Substring(0, this.maxMessageLength);
                        }

                        // The static WriteEntry writes under Source, so the entry lands in
                        // whichever log that source is registered to.
                        EventLog.WriteEntry(this.Source, text, entryType);
                    }
                }
            }
        }
    }
}
