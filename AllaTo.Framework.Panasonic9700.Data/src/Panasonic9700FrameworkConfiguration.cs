using EZCommon.Extenstions;
using System.Xml;

namespace AllaTo.Framework.Panasonic9700.Data
{
    /// <summary>
    /// Przechowuje konfigurację wejścia/wyjścia.
    /// </summary>
    public class Panasonic9700FrameworkConfiguration : IFrameworkConfiguration
    {
        /// <summary>
        /// Interwał wykonywania stepu wysyłania zdarzeń obecności.
        /// </summary>
        private double _attendanceInterval;

        /// <summary>
        /// Zakres jaki z danych wejściowych z sieci Panasonic są pobierane dla kalkulacji
        /// zdarzeń obecności.
        /// </summary>
        private double _attendanceOverlapInSeconds;

        /// <summary>
        /// Ilość przetwarzanych zdarzeń w ramach jednego kroku wysyłania zdarzeń obecności.
        /// </summary>
        private int _attendanceSendMaxCount;

        /// <summary>
        /// Czy rozpocząć wysyłanie zdarzeń obecności przy starcie demona.
        /// </summary>
        private bool _attendanceStartAtOnce;
        /// <summary>
        /// Interwał wykonywania kroku wysyłania dostępności urządzeń.
        /// </summary>
        private double _deviceInterval;

        /// <summary>
        /// Czy rozpocząć wysyłanie dostępności urządzenia przy starcie demona.
        /// </summary>
        private bool _deviceStartAtOnce;

        /// <summary>
        /// Interwał wykonywania kroku wysyłania pracowników.
        /// </summary>
        private double _employeeInterval;

        /// <summary>
        /// Ilość przetwarzanych pracowników w ramach jednego kroku.
        /// </summary>
        private int _employeeSendMaxCount;

        /// <summary>
        /// Czy rozpocząć wysyłanie pracowników przy starcie demona.
        /// </summary>
        private bool _employeeStartAtOnce;

        /// <summary>
        /// Ilość dni z przeszłości dla których program ponownie policzy zdarzenia
        /// zapisane w lokalnym buforze, przy czym jest to tylko pierwsze uruchomienie
        /// programu na danej maszynie.
        /// </summary>
        private int _initialRecalcualtionRangeInDays;

        /// <summary>
        /// Wskazuje, ilą godzin slużników w lokalnym buforze ma żywotność. Po tym czasie
        /// ponownie pobierane są słowniki. Dzięki temu zawsze pobrane zostaną słowniki
        /// najnowsze.
        /// </summary>
        private int _dictionaryDataLifeTimeInHours;

        /// <summary>
        /// Identyfikator wejścia.
        /// </summary>
        private string _inputId;

        /// <summary>
        /// Parametry połączenia do bazy lokalnego bufora.
        /// </summary>
        private string _localBufferConnectionString;

        /// <summary>
        /// Polecenie wywoływane po zakończeniu wywołania procedury brokera.
        /// Służy do wykonania tego co muszą zrobić oryginalne sterowniki po zakończeniu
        /// kroku wysyłania zdarzeń obecności.
        /// </summary>
        private string _outputCommand;

        /// <summary>
        /// Parametry połączenia do bazy wyjściowej. Wymagane, jeśli adapter wyjściowy
        /// jest zdefiniowany.
        /// </summary>
        private string _outputConnectionString;

        /// <summary>
        /// Parametry połączenia do bazy wejściowej.
        /// </summary>
        private string _sourceConnectionString;

        /// <summary>
        /// Interwał wykonywania stepu wysyłania zdarzeń.
        /// </summary>
        private double _transactionInterval;

        /// <summary>
        /// Zakres jaki z danych wejściowych z sieci Panasonic są pobierane dla kalkulacji
        /// zdarzeń.
        /// </summary>
        private double _transactionOverlapInSeconds;

        /// <summary>
        /// Ilość przetwarzanych zdarzeń w ramach jednego kroku.
        /// </summary>
        private int _transactionSendMaxCount;

        /// <summary>
        /// Czy rozpocząć wysyłanie zdarzeń przy starcie demona.
        /// </summary>
        private bool _transactionStartAtOnce;

        /// <summary>
        /// Czas w sekundach pomiędzy momentmi wykonania kroku wysyłania zdarzeń obecności.
        /// </summary>
        public double AttendanceInterval
        {
            // Holds the last value loaded by LoadFromXml. Before that call it is 0.
            get { return _attendanceInterval; }
        }

        /// <summary>
        /// Zakres jaki z danych wejściowych z sieci Panasonic są pobierane dla kalkulacji
        /// zdarzeń.
        /// </summary>
        public double AttendanceOverlapInSeconds
        {
            get { return _attendanceOverlapInSeconds; }
        }

        /// <summary>
        /// Ilość przetwarzanych zdarzeń obecności w ramach jednego kroku wysyłania zdarzeń
        /// obecności.
        /// </summary>
        public int AttendanceSendMaxCount
        {
            get { return _attendanceSendMaxCount; }
        }

        /// <summary>
        /// Czy rozpocząć wysyłanie zdarzeń przy starcie demona.
        /// </summary>
        public bool AttendanceStartAtOnce
        {
            get { return _attendanceStartAtOnce; }
        }

        /// <summary>
        /// Identyfikator wymaganej wersji Sterownika (ustawina przez produkt).
        /// </summary>
        public string ConfigurationVersion { get; set; }

        /// <summary>
        /// Czas w sekundach pomiędzy momentmi wykonania kroku wysyłania dostępności urządzeż.
        /// </summary>
        public double DeviceInterval
        {
            get { return _deviceInterval; }
        }

        /// <summary>
        /// Czy rozpocząć wysyłanie dostępności urządzeń przy starcie demona.
        /// </summary>
        public bool DeviceStartAtOnce
        {
            get { return _deviceStartAtOnce; }
        }

        /// <summary>
        /// Czas w sekundach pomiędzy momentmi wykonania kroku wysyłania pracowników.
        /// </summary>
        public double EmployeeInterval
        {
            get { return _employeeInterval; }
        }

        /// <summary>
        /// Ilość przetwarzanych pracowników w ramach jednego kroku wysyłania.
        /// </summary>
        public int EmployeeSendMaxCount
        {
            get { return _employeeSendMaxCount; }
        }

        /// <summary>
        /// Czy rozpocząć wysyłanie pracowników przy starcie demona.
        /// </summary>
        public bool EmployeeStartAtOnce
        {
            get { return _employeeStartAtOnce; }
        }

        /// <summary>
        /// Ilość dni z przeszłości dla których program ponownie policzy zdarzenia
        /// zapisane w lokalnym buforze, przy czym jest to tylko pierwsze uruchomienie
        /// programu na danej maszynie.
        /// </summary>
        public int InitialRecalcualtionRangeInDays
        {
            // Used only on the first run on a given machine. With the default of 7, events from
            // the last 7 days in the local buffer are recalculated.
            get
            {
                return _initialRecalcualtionRangeInDays;
            }
        }

        /// <summary>
        /// Wskazuje, ile godzin słowników w lokalnym buforze ma żywotność. Po tym czasie
        /// ponownie pobierane są słowniki. Dzięki temu zawsze pobrane zostaną słowniki
        /// najnowsze.
        /// </summary>
        public int DictionaryDataLifeTimeInHours
        {
            get { return _dictionaryDataLifeTimeInHours; }
        }

        /// <summary>
        /// Identyfikator wejścia.
        /// </summary>
        public string InputId
        {
            // Taken from the "id" attribute of the configuration element.
            get { return _inputId; }
        }

        /// <summary>
        /// Parametry połączenia do bazy lokalnego bufora.
        /// </summary>
        public string LocalBufferConnectionString
        {
            get { return _localBufferConnectionString; }
        }

        /// <summary>
        /// Polecenie wywoływane po zakończeniu wywołania procedury brokera.
        /// Służy do wykonania tego co muszą zrobić oryginalne sterowniki po zakończeniu
        /// kroku wysyłania zdarzeń obecności.
        /// </summary>
        public string OutputCommand
        {
            // Stored exactly as read from the configuration, with no check of its content.
            get { return _outputCommand; }
        }

        /// <summary>
        /// Parametry połączenia do bazy wyjściowej. Wymagane, jeśli adapter wyjściowy
        /// jest zdefiniowany.
        /// </summary>
        public string OutputConnectionString
        {
            get { return _outputConnectionString; }
        }

        /// <summary>
        /// Identyfikator stanowiska pracy (ustawiany przez produkt).
        /// </summary>
        public string PosId { get; set; }

        /// <summary>
        /// Identyfikator wymaganej wersji usługi Sterownika (ustawiny przez produkt).
        /// </summary>
        public string ServiceVersion { get; set; }

        /// <summary>
        /// Parametry połączenia do bazy wejściowej.
        /// </summary>
        public string SourceConnectionString
        {
            get { return _sourceConnectionString; }
        }

        /// <summary>
        /// Identyfikator magazynu (ustawiany przez produkt).
        /// </summary>
        public string StoreId { get; set; }

        /// <summary>
        /// Typ stanowiska (ustawiany przez produkt).
        /// </summary>
        public string TerminalType { get; set; }

        /// <summary>
        /// Czas w sekundach pomiędzy momentami wykonania kroku wysyłania zdarzeń.
        /// </summary>
        public double TransactionInterval
        {
            get { return _transactionInterval; }
        }

        /// <summary>
        /// Zakres jaki z danych wejściowych z sieci Panasonic są pobierane dla kalkulacji
        /// zdarzeń.
        /// </summary>
        public double TransactionOverlapInSeconds
        {
            get { return _transactionOverlapInSeconds; }
        }

        /// <summary>
        /// Ilość przetwarzanych zdarzeń w ramach jednego kroku wysyłania zdarzeń.
        /// </summary>
        public int TransactionSendMaxCount
        {
            get { return _transactionSendMaxCount; }
        }

        /// <summary>
        /// Czy rozpocząć wysyłanie zdarzeń przy starcie demona.
        /// </summary>
        public bool TransactionStartAtOnce
        {
            get { return _transactionStartAtOnce; }
        }

        /// <summary>
        /// Ładuje parametry konfiguracyjne z pliku XML.
        /// </summary>
        /// <param name="configuration">Konfiguracja.</param>
        public void LoadFromXml(XmlElement configuration)
        {
            // Korzeń XPath
            var root = configuration.AsXElement();
            // Parametry zewnętrze obowiązujące w całym programie
            int.TryParse(root.TryGetAttributeValue("attendanceSendMaxCount", "50"), out this._attendanceSendMaxCount);
            // The default string applies only when the attribute is absent. If the attribute is
            // present but unparsable, for example "abc", TryParse fails and sets the field to 0,
            // not to the default. The return value is ignored, so no error is raised.
            int.TryParse(root.TryGetAttributeValue("transactionSendMaxCount", "50"), out this._transactionSendMaxCount);
            // Employees are sent in batches of up to 200 by default, while attendance and
            // transactions use 50.
            int.TryParse(root.TryGetAttributeValue("employeeSendMaxCount", "200"), out this._employeeSendMaxCount);
            // The attribute name "initialRecalcualtionRangeInDays" must be spelled exactly like
            // this in the configuration, or the default of 7 days is used.
            int.TryParse(root.TryGetAttributeValue("initialRecalcualtionRangeInDays", "7"), out this._initialRecalcualtionRangeInDays);
            // With the default of 24, dictionaries in the local buffer are downloaded again once
            // they are older than 24 hours. A value of 0 results from an unparsable attribute as
            // well as from an explicit "0".
            int.TryParse(root.TryGetAttributeValue("dictionaryDataLifeTimeInHours", "24"), out this._dictionaryDataLifeTimeInHours);
            // double.TryParse uses the current culture. A value such as "1.5" may fail on a
            // machine with a comma decimal separator and leave the field at 0. Whole numbers like
            // "43200" parse the same everywhere.
            double.TryParse(root.TryGetAttributeValue("attendanceOverlapInSeconds", "43200"), out this._attendanceOverlapInSeconds);
            // The attribute read here is spelled "tranactionOverlapInSeconds", unlike the field
            // and property. A configuration must use this exact spelling, otherwise the 300
            // default applies.
            double.TryParse(root.TryGetAttributeValue("tranactionOverlapInSeconds", "300"), out this._transactionOverlapInSeconds);
            // The defaults differ by step. Attendance uses 300000, employees and devices use
            // 3600000, and transactions use 5000, so transactions run most often.
            double.TryParse(root.TryGetAttributeValue("attendanceInterval", "300000"), out this._attendanceInterval);
            double.TryParse(root.TryGetAttributeValue("employeeInterval", "3600000"), out this._employeeInterval);
            double.TryParse(root.TryGetAttributeValue("deviceInterval", "3600000"), out this._deviceInterval);
            double.TryParse(root.TryGetAttributeValue("transactionInterval", "5000"), out this._transactionInterval);
            // bool.TryParse accepts only "true" or "false" in any letter case, with surrounding
            // spaces allowed. Values like "1" or "yes" fail and give false, not the default
            // "true".
            bool.TryParse(root.TryGetAttributeValue("deviceStartAtOnce", "true"), out this._deviceStartAtOnce);
            bool.TryParse(root.TryGetAttributeValue("employeeStartAtOnce", "true"), out this._employeeStartAtOnce);
            // Unlike the other three steps, transactions default to not starting at daemon start.
            bool.TryParse(root.TryGetAttributeValue("transactionStartAtOnce", "false"), out this._transactionStartAtOnce);
            bool.TryParse(root.TryGetAttributeValue("attendanceStartAtOnce", "true"), out this._attendanceStartAtOnce);
            // Parametry wejścia:
            this._inputId = root.GetAttributeValue("id");
            // The connection strings and the output command have no default. Whatever
            // GetAttributeValue returns for a missing attribute is stored as is.
            this._localBufferConnectionString = root.GetAttributeValue("localBufferConnectionString");
            // The source connection string is read from the attribute "panasonicConnectionString",
            // not from one named after the property.
            this._sourceConnectionString = root.GetAttributeValue("panasonicConnectionString");
            this._outputConnectionString = root.GetAttributeValue("outputConnectionString");
            this._outputCommand = root.GetAttributeValue("outputCommand");
        }
    }
}
