using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;

using Common.Logging;

namespace AllaTo.Framework.Util
{
    /// <summary>
    /// The sending step shared by the four pipelines: takes the rows of one kind that the local
    /// buffer holds as not yet pushed, passes them through the fetcher where there is one, hands
    /// their raw data to the output command, runs it and marks those rows pushed. A failure is
    /// logged and leaves the rows for the next run.
    /// </summary>
    public abstract class Sender : IPipeline
    {
        private readonly ILog _logger;
        private readonly IFrameworkConfiguration _configuration;
        private readonly IOutputCommand _outputCommand;
        private readonly IDataFetcher _fetcher;
        private readonly string _fetchNotPushedQuery;
        private readonly string _markAsPushedQuery;
        private readonly int _sendMaxCount;

        /// <param name="fetcher">Null where the kind has no fetcher.</param>
        /// <param name="sendMaxCount">At most this many rows a run; 0 sends all.</param>
        protected Sender(IFrameworkConfiguration configuration, IOutputCommand outputCommand, IDataFetcher fetcher,
            string fetchNotPushedQuery, string markAsPushedQuery, double interval, bool startAtOnce, int sendMaxCount)
        {
            _logger = LogManager.GetLogger(GetType());
            _configuration = configuration;
            _outputCommand = outputCommand;
            _fetcher = fetcher;
            _fetchNotPushedQuery = fetchNotPushedQuery;
            _markAsPushedQuery = markAsPushedQuery;
            _sendMaxCount = sendMaxCount;
            Interval = interval;
            StartAtOnce = startAtOnce;
        }

        public double Interval { get; private set; }

        public bool StartAtOnce { get; private set; }

        public void DoWork()
        {
            try
            {
                using (var connection = new SqlCeConnection(_configuration.LocalBufferConnectionString))
                {
                    connection.Open();
                    var notPushed = new DataTable();
                    using (var reader = new SqlCeCommand(_fetchNotPushedQuery, connection).ExecuteReader())
                        notPushed.Load(reader);
                    while (_sendMaxCount > 0 && notPushed.Rows.Count > _sendMaxCount)
                        notPushed.Rows.RemoveAt(_sendMaxCount);
                    if (_fetcher != null)
                        notPushed = _fetcher.Fetch(notPushed);
                    if (notPushed.Rows.Count == 0)
                        return;

                    _outputCommand.RawData = notPushed.Rows.Cast<DataRow>().Select(r => (string) r["RawData"]).ToArray();
                    _outputCommand.Execute();

                    var mark = new SqlCeCommand(_markAsPushedQuery, connection);
                    foreach (DataRow row in notPushed.Rows)
                    {
                        mark.Parameters.Clear();
                        mark.Parameters.AddWithValue("@Id", row["Id"]);
                        mark.ExecuteNonQuery();
                    }
                    _logger.Debug(m => m("{0} rows sent", notPushed.Rows.Count));
                }
            }
            catch (Exception ex)
            {
                _logger.Error(m => m("Sending failed, the rows stay for the next run"), ex);
            }
        }
    }
}
