/*
 * Exposes settings read from an XML element: connection strings for the source, local buffer and
 * output, plus per-pipeline intervals, overlap windows, send limits and start-at-once flags, and
 * store, point-of-sale and terminal identity.
 */
namespace AllaTo.Framework
{
    using System.Xml;

    public interface IFrameworkConfiguration
    {
        /// <summary>
        /// Fills the properties below from the given XML element.
        /// </summary>
        void LoadFromXml(XmlElement root);

        double AttendanceInterval { get; }

        double AttendanceOverlapInSeconds { get; }

        int AttendanceSendMaxCount { get; }

        int EmployeeSendMaxCount { get; }

        bool AttendanceStartAtOnce { get; }

        /// <summary>
        /// Only the version and identity properties have setters; the rest are read-only.
        /// </summary>
        string ConfigurationVersion { get; set; }

        double DeviceInterval { get; }

        bool DeviceStartAtOnce { get; }

        double EmployeeInterval { get; }

        bool EmployeeStartAtOnce { get; }

        int InitialRecalcualtionRangeInDays { get; }

        int DictionaryDataLifeTimeInHours { get; }

        string InputId { get; }

        string LocalBufferConnectionString { get; }

        string OutputCommand { get; }

        string OutputConnectionString { get; }

        string PosId { get; set; }

        string ServiceVersion { get; set; }

        string SourceConnectionString { get; }

        string StoreId { get; set; }

        string TerminalType { get; set; }

        double TransactionInterval { get; }

        double TransactionOverlapInSeconds { get; }

        int TransactionSendMaxCount { get; }

        bool TransactionStartAtOnce { get; }
    }
}
