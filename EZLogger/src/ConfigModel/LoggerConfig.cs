using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using App.DailyFileLogging;
using App.EventLogging;
using App.ZipFileLogging;
using Appenders;
using Filters;
using WebLogging;

namespace ConfigModel
{
    /// <summary>
    /// The logger's configuration, from its XML element; also the handler of the logger's
    /// configuration section. The element's attributes codeFilter, console, eventLog, file,
    /// database, errorsToConsole and errorsToEventLog switch the features (false when absent);
    /// codes/code elements (attribute name) carry the codes' attributes; each element under targets
    /// is one target, named after its kind:
    /// <code>
    /// &lt;logger console="true" file="true" eventLog="true" database="true"&gt;
    ///   &lt;codes&gt;&lt;code name="defaultInfo" ... /&gt;&lt;/codes&gt;
    ///   &lt;targets&gt;
    ///     &lt;consoleLog name="console" includeCodes="a,b" excludeCodes="c" /&gt;
    ///     &lt;fileLog2 name="daily" directory="logs" prefix="app" suffix=".log" maxFiles="14" webRoot="false" maxBytes="10485760" /&gt;
    ///     &lt;fileLog name="zip" file="app.log" maxLogSize="512" maxZipSize="2048" /&gt;
    ///     &lt;eventLog name="events" log="EZLogger" source="EZLoggerApp" maxLength="4000" overflow="0" retention="7" maxSize="1024" includeTypes="Error,Warning,Information" excludeTypes="" /&gt;
    ///     &lt;webLog name="web" url="http://127.0.0.1:18100/EZWebService.asmx" command="LogMessage" /&gt;
    ///   &lt;/targets&gt;
    /// &lt;/logger&gt;
    /// </code>
    /// </summary>
    public class LoggerConfig : IConfigurationSectionHandler
    {
        private readonly XmlNode node;
        private readonly List<LogTarget> targets = new List<LogTarget>();

        public LoggerConfig()
        {
        }

        public LoggerConfig(XmlNode node)
        {
            this.node = node;
            foreach (XmlElement element in node.SelectNodes("targets/*"))
            {
                targets.Add(CreateTarget(element));
            }
        }

        public List<LogTarget> Targets { get { return targets; } }

        public bool HasCodeFilter { get { return Flag("codeFilter"); } }
        public bool UsesConsoleLog { get { return Flag("console"); } }
        public bool UsesEventLog { get { return Flag("eventLog"); } }
        public bool UsesFileLog { get { return Flag("file"); } }
        public bool UsesDatabase { get { return Flag("database"); } }
        public bool LogErrorsToConsole { get { return Flag("errorsToConsole"); } }
        public bool LogErrorsToEventLog { get { return Flag("errorsToEventLog"); } }

        public object Create(object parent, object configContext, XmlNode section)
        {
            return new LoggerConfig(section);
        }

        /// <summary>The attribute attr of the code named name; null when either is missing.</summary>
        public string GetCodeValue(string name, string attr)
        {
            return Attribute((XmlElement)Code(name), attr);
        }

        public bool HasCode(string name)
        {
            return Code(name) != null;
        }

        private XmlNode Code(string name)
        {
            return node.SelectNodes("codes/code").Cast<XmlElement>().FirstOrDefault(code => code.GetAttribute("name") == name);
        }

        private bool Flag(string name)
        {
            return Attribute((XmlElement)node, name) == "true";
        }

        private static string Attribute(XmlElement element, string name)
        {
            return element != null && element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }

        private static string[] List(XmlElement element, string name)
        {
            var value = Attribute(element, name);
            return value == null ? null : value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(item => item.Trim()).ToArray();
        }

        private static LogTarget CreateTarget(XmlElement e)
        {
            string name = Attribute(e, "name");
            Array include = List(e, "includeCodes"), exclude = List(e, "excludeCodes");
            string kind = e.LocalName;
            if (kind == ConsoleLogTarget.ConsoleLogKind)
            {
                return new ConsoleLogTarget(name, include, exclude);
            }
            if (kind == DailyFileLogger.DailyLogKind)
            {
                return new DailyFileLogger(name, Attribute(e, "directory"), Attribute(e, "prefix"), Attribute(e, "suffix"), Attribute(e, "maxFiles"), Attribute(e, "webRoot"), include, exclude, Attribute(e, "maxBytes"));
            }
            if (kind == ZipFileLogger.FileLogKind)
            {
                return new ZipFileLogger(name, Attribute(e, "file"), Attribute(e, "maxLogSize"), Attribute(e, "maxZipSize"), include, exclude);
            }
            if (kind == EventLogSink.DefaultLogKind)
            {
                Func<string, Array> types = attr => (List(e, attr) ?? new string[0]).Select(type => (EventLogEntryType)Enum.Parse(typeof(EventLogEntryType), type)).ToArray();
                return new EventLogSink(name, Attribute(e, "log"), Attribute(e, "source"), Attribute(e, "maxLength"), int.Parse(Attribute(e, "overflow")), Attribute(e, "retention"), Attribute(e, "maxSize"), include, exclude, types("includeTypes"), types("excludeTypes"));
            }
            if (kind == DatabaseLogTarget.DefaultLogName)
            {
                return new DatabaseLogTarget(name, Attribute(e, "url"), Attribute(e, "command"), include, exclude);
            }
            throw new ConfigurationErrorsException("Unknown log target kind: " + kind, e);
        }
    }
}
