#region

using System;
using WebLogging;
using App.EventLogging;
using App.DailyFileLogging;
using App.ZipFileLogging;
using Appenders;


using Protection;
using ConfigModel;

using System.Xml;
using System.Text;
using System.Configuration;
using System.Diagnostics;
using EZWebserviceWrapper;
using System.Data;
using Filters;

#endregion

namespace EZLogger
{
    /// <summary>
    /// Summary description for Logger.
    /// </summary>
    public sealed class Logger : IDisposable
    {
        #region Codes

        /// <summary>
        /// Alert and default code names are keys into the configured code list. WriteToTargets
        /// looks each one up with GetCodeAttr and passes the result, not the name, to the target.
        /// </summary>
        public static readonly string ALERT_ALIVE = "alertAlive";
        public static readonly string ALERT_ASSEMBLY_VERSION = "alertAssemblyVersion";
        public static readonly string ALERT_ERROR = "alertError";
        public static readonly string ALERT_SECURITY = "alertSecurity";
        public static readonly string ALERT_SECURITY_ERROR = "alertSecurityError";
        public static readonly string ALERT_SECURITY_LICENSE = "alertSecurityLicense";
        public static readonly string ALERT_SECURITY_SIGNATURE = "alertSecuritySignature";
        public static readonly string ALERT_UNKNOWN = "alertUnknown";
        public static readonly string ALERT_VERSION = "alertVersion";

        public static readonly string CODE_DEFAULT_DEBUG = "defaultDebug";
        public static readonly string CODE_DEFAULT_ERROR = "defaultError";
        public static readonly string CODE_DEFAULT_FAILED = "defaultFailed";
        public static readonly string CODE_DEFAULT_INFO = "defaultInfo";
        public static readonly string CODE_DEFAULT_IO_ERROR = "defaultIOError";
        public static readonly string CODE_DEFAULT_SQL_ERROR = "defaultSqlError";
        public static readonly string CODE_DEFAULT_SUCCESS = "defaultSuccess";
        public static readonly string CODE_DEFAULT_WARNING = "defaultWarning";
        public static readonly string CODE_UNHANDLED_EXCEPTION = "unhandledException";

        #endregion

        /// <summary>
        /// Set lazily by Instance.
        /// </summary>
        private static Logger instance;
        private LoggerConfig config;

        #region Public methods

        /// <summary>
        /// The Log methods on this object write through the configuration built here.
        /// </summary>
        public Logger(XmlNode xmlNode)
        {
            this.config = new LoggerConfig(xmlNode);
        }

        private Logger()
        {
        }

        public static Logger Instance
        {
            get
            {
                // If the configuration section is absent, GetConfig returns null and the instance
                // keeps a null config. The Is* properties and WriteToTargets then treat every
                // logging call as a no-op.
                if (instance == null)
                {
                    var logger = new Logger();
                    logger.config = (LoggerConfig) ConfigurationSettings.GetConfig(StringDecoder.DecodeBase64Unicode("ZQB6AEwAbwBnAGcAZQByAA=="));
                    instance = logger;
                }

                return instance;
            }
        }

        /// <summary>
        /// Each Is* flag is false when no configuration was loaded. This one reports the code
        /// filter setting, not whether a file target exists.
        /// </summary>
        public bool IsDebugLogToFile
        {
            get
            {
                if (config == null)
                {
                    return false;
                }

                return config.HasCodeFilter;
            }
        }

        public bool IsLogToConsole
        {
            get
            {
                if (config == null)
                {
                    return false;
                }

                return config.UsesConsoleLog;
            }
        }

        public bool IsLogToEvent
        {
            get
            {
                if (config == null)
                {
                    return false;
                }

                return config.UsesEventLog;
            }
        }

        public bool IsLogToFile
        {
            get
            {
                if (config == null)
                {
                    return false;
                }

                return config.UsesFileLog;
            }
        }

        public bool IsLogToWeb
        {
            get
            {
                if (config == null)
                {
                    return false;
                }

                // The web queue (DatabaseLogTarget) is switched by the database setting.
                return config.UsesDatabase;
            }
        }

        public static string GetExceptionMessage(Exception ex)
        {
            // Adds one formatted entry per exception, outermost first, walking the inner-exception
            // chain. ex must not be null.
            var msg = new StringBuilder();
            msg.AppendFormat(StringDecoder.DecodeBase64Unicode("ewAwAH0AIAAoAHsAMQB9ACkA"), ex.Message, ex.GetType().Name);
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
                msg.AppendFormat(StringDecoder.DecodeBase64Unicode("IAAgAD0APgAgAHsAMAB9ACAAKAB7ADEAfQApAA=="), ex.Message, ex.GetType().Name);
            }

            // ex has been reassigned by the loop, so the stack trace is the innermost exception's
            // only.
            return String.Format(StringDecoder.DecodeBase64Unicode("ewAwAH0ACgAKAFQAUgBBAEMARQAgAEkATgBGAE8AOgAKAHsAMQB9AC4A"), msg, ex.StackTrace);
        }

        public string GetCodeAttr(string name, string attr)
        {
            return config.GetCodeValue(name, attr);
        }

        public string GetEventLogs()
        {
            // Returns one event log target name per line, each followed by a newline. The result
            // is empty when this object has no config. Matching is by exact type.
            var value = string.Empty;

            if (config != null)
            {
                foreach (var target in config.Targets)
                {
                    if (target.GetType() == typeof(EventLogSink))
                    {
                        value += ((EventLogSink) target).LogName + Environment.NewLine;
                    }
                }
            }

            return value;
        }

        public bool IsCodeExists(string name)
        {
            return config.HasCode(name);
        }

        // log to everywhere (except web)
        public void Log(string code, string msg)
        {
            // Targets are written in a fixed order: event log, zip file, daily file, console. Each
            // kind is gated by its own flag, and the web queue is never reached from Log.
            if (IsLogToEvent)
            {
                WriteToTargets(code, msg, string.Empty, EventLogEntryType.Information, typeof(EventLogSink));
            }

            if (IsLogToFile)
            {
                WriteToTargets(code, msg, string.Empty, EventLogEntryType.Information, typeof(ZipFileLogger));
                WriteToTargets(code, msg, string.Empty, EventLogEntryType.Information, typeof(DailyFileLogger));
            }

            if (IsLogToConsole)
            {
                WriteToTargets(code, msg, string.Empty, EventLogEntryType.Information, typeof(ConsoleLogTarget));
            }
        }

        // log to everywhere (except web)
        public void Log(string code, string msg, EventLogEntryType type)
        {
            if (IsLogToEvent)
            {
                WriteToTargets(code, msg, string.Empty, type, typeof(EventLogSink));
            }

            if (IsLogToFile)
            {
                WriteToTargets(code, msg, string.Empty, type, typeof(ZipFileLogger));
                WriteToTargets(code, msg, string.Empty, type, typeof(DailyFileLogger));
            }

            if (IsLogToConsole)
            {
                WriteToTargets(code, msg, string.Empty, type, typeof(ConsoleLogTarget));
            }
        }

        public void Log(string code, string msg1, string msg2, EventLogEntryType type)
        {
            if (IsLogToEvent)
            {
                WriteToTargets(code, msg1, msg2, type, typeof(EventLogSink));
            }

            if (IsLogToFile)
            {
                WriteToTargets(code, msg1, msg2, type, typeof(ZipFileLogger));
                WriteToTargets(code, msg1, msg2, type, typeof(DailyFileLogger));
            }

            if (IsLogToConsole)
            {
                WriteToTargets(code, msg1, msg2, type, typeof(ConsoleLogTarget));
            }
        }

        public void Log(string code, string msg1, string msg2)
        {
            if (IsLogToEvent)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Information, typeof(EventLogSink));
            }

            if (IsLogToFile)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Information, typeof(ZipFileLogger));
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Information, typeof(DailyFileLogger));
            }

            if (IsLogToConsole)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Information, typeof(ConsoleLogTarget));
            }
        }

        public void Log(string code, string msg1, Exception ex)
        {
            // Built before any flag is checked, so ex must not be null even when nothing is
            // enabled. Every target receives the Error type.
            var msg2 = GetExceptionMessage(ex);
            if (IsLogToEvent)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Error, typeof(EventLogSink));
            }
            if (IsLogToFile)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Error, typeof(ZipFileLogger));
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Error, typeof(DailyFileLogger));
            }
            if (IsLogToConsole)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Error, typeof(ConsoleLogTarget));
            }
        }

        public void LogToConsole(string code, string msg1, string msg2)
        {
            if (IsLogToConsole)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Information, typeof(ConsoleLogTarget));
            }
        }

        public void LogToFile(string code, string msg1)
        {
            // The LogToFile overloads also write to the console when console logging is on; the
            // event log is skipped.
            if (IsLogToFile)
            {
                WriteToTargets(code, msg1, string.Empty, EventLogEntryType.Information, typeof(ZipFileLogger));
                WriteToTargets(code, msg1, string.Empty, EventLogEntryType.Information, typeof(DailyFileLogger));
            }

            if (IsLogToConsole)
            {
                WriteToTargets(code, msg1, string.Empty, EventLogEntryType.Information, typeof(ConsoleLogTarget));
            }
        }

        public void LogToFile(string code, string msg1, StackTrace st)
        {
            if (IsLogToFile)
            {
                WriteToTargets(code, msg1, string.Empty, EventLogEntryType.Information, typeof(ZipFileLogger));
                WriteToTargets(code, msg1, string.Empty, EventLogEntryType.Information, typeof(DailyFileLogger));
            }
            if (IsLogToConsole)
            {
                WriteToTargets(code, msg1, string.Empty, EventLogEntryType.Information, typeof(ConsoleLogTarget));
            }
        }

        public void LogToFile(string code, string msg1, Exception ex)
        {
            var msg2 = GetExceptionMessage(ex);
            if (IsLogToFile)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Error, typeof(ZipFileLogger));
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Error, typeof(DailyFileLogger));
            }
            if (IsLogToConsole)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Error, typeof(ConsoleLogTarget));
            }
        }

        public void LogToFile(string code, string msg1, string msg2)
        {
            if (IsLogToFile)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Information, typeof(ZipFileLogger));
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Information, typeof(DailyFileLogger));
            }

            if (IsLogToConsole)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Information, typeof(ConsoleLogTarget));
            }
        }

        public void LogToFileB(string code, string msg1, string msg2, byte[] bytes, Encoding encoding)
        {
            string msg3 = null;
            // msg3 is formatted once when file logging needs it, and the console branch reuses it.
            // bytes and encoding must be non-null whenever file or console logging is on.
            if (IsLogToFile)
            {
                msg3 = string.Format(StringDecoder.DecodeBase64Unicode("ewAwAH0AIABiAHkAdABlAHMAUwB0AHIAaQBuAGcAOgB7ADEAfQA="), msg2, encoding.GetString(bytes));
                WriteToTargets(code, msg1, msg3, EventLogEntryType.Information, typeof(ZipFileLogger));
                WriteToTargets(code, msg1, msg3, EventLogEntryType.Information, typeof(DailyFileLogger));
            }

            if (IsLogToConsole)
            {
                if (string.IsNullOrEmpty(msg3))
                {
                    msg3 = string.Format(StringDecoder.DecodeBase64Unicode("ewAwAH0AIABiAHkAdABlAHMAUwB0AHIAaQBuAGcAOgB7ADEAfQA="), msg2, encoding.GetString(bytes));
                }
                WriteToTargets(code, msg1, msg3, EventLogEntryType.Information, typeof(ConsoleLogTarget));
            }
        }

        public void LogToWeb(string code, string msg1, string msg2, EventLogEntryType type)
        {
            // The web queue is written first, then the same targets as Log. Only msg2 reaches the
            // queue; DatabaseLogTarget drops the other arguments.
            if (IsLogToWeb)
            {
                WriteToTargets(code, msg1, msg2, type, typeof(DatabaseLogTarget));
            }
            if (IsLogToEvent)
            {
                WriteToTargets(code, msg1, msg2, type, typeof(EventLogSink));
            }
            if (IsLogToFile)
            {
                WriteToTargets(code, msg1, msg2, type, typeof(ZipFileLogger));
                WriteToTargets(code, msg1, msg2, type, typeof(DailyFileLogger));
            }
            if (IsLogToConsole)
            {
                WriteToTargets(code, msg1, msg2, type, typeof(ConsoleLogTarget));
            }
        }

        public void LogToWeb(string code, string msg1, Exception ex)
        {
            var msg2 = GetExceptionMessage(ex);
            if (IsLogToWeb)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Error, typeof(DatabaseLogTarget));
            }
            if (IsLogToEvent)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Error, typeof(EventLogSink));
            }
            if (IsLogToFile)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Error, typeof(ZipFileLogger));
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Error, typeof(DailyFileLogger));
            }
            if (IsLogToConsole)
            {
                WriteToTargets(code, msg1, msg2, EventLogEntryType.Error, typeof(ConsoleLogTarget));
            }
        }

        public void Dispose()
        {
            // Disposes this object's targets. If no configuration was loaded, reading Targets
            // throws.
            foreach (var log in config.Targets)
            {
                log.Dispose();
            }
        }

        #endregion

        #region Private methods

        private void WriteToTargets(string codeName, string msg1, string msg2, EventLogEntryType type, Type targetType)
        {
            if (config == null)
            {
                return;
            }

            foreach (var target in config.Targets)
            {
                // Exact runtime type match, so a subclass of targetType is not written.
                if (target.GetType() == targetType)
                {
                    // Each target is guarded on its own. A failing target neither stops the
                    // remaining ones nor reaches the caller.
                    try
                    {
                        target.Log(GetCodeAttr(codeName, StringDecoder.DecodeBase64Unicode("dgBhAGwAdQBlAA==")), msg1, msg2, type);
                    }
                    catch (Exception e)
                    {
                        if (config.LogErrorsToConsole)
                        {
                            Console.WriteLine(GetExceptionMessage(e));
                        }
                        if (config.LogErrorsToEventLog)
                        {
                            // Reporting is best effort. Checking or creating the event source and
                            // writing the entry may fail, and any such failure is swallowed.
                            try
                            {
                                if (!EventLog.SourceExists(StringDecoder.DecodeBase64Unicode("LgBFAFoATABvAGcAZwBlAHIALgBFAFoAVQBuAGkAdgBlAHIAcwBlAA==")))
                                {
                                    Helper.CreateEventLog(StringDecoder.DecodeBase64Unicode("QQBwAHAAbABpAGMAYQB0AGkAbwBuAA=="), StringDecoder.DecodeBase64Unicode("LgBFAFoATABvAGcAZwBlAHIALgBFAFoAVQBuAGkAdgBlAHIAcwBlAA=="));
                                }
                                var eventLog = new EventLog(StringDecoder.DecodeBase64Unicode("QQBwAHAAbABpAGMAYQB0AGkAbwBuAA=="), StringDecoder.DecodeBase64Unicode("LgA="), StringDecoder.DecodeBase64Unicode("LgBFAFoATABvAGcAZwBlAHIALgBFAFoAVQBuAGkAdgBlAHIAcwBlAA=="));
                                eventLog.WriteEntry(e.Message, EventLogEntryType.Error);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
