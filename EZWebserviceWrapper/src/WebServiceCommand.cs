using System;
using System.Collections.Generic;
using System.Data;
using EZWebserviceWrapper.EZWebService;

namespace EZWebserviceWrapper
{
    /// <summary>
    /// Runs one SQL command with its parameters on the SQL web service, whose .asmx address is the
    /// connection string, through the WebSqlCommandWse proxy. The rows the command gives back are
    /// merged into WSDataSet, which InitializeWSDataSet makes new before each Execute.
    /// </summary>
    public class WebServiceCommand
    {
        private readonly WebSqlCommandWse service = new WebSqlCommandWse();
        private readonly List<WSDBParameter> parameters = new List<WSDBParameter>();
        private readonly string commandText;
        private readonly int dbConnectionTimeout;
        private readonly bool executeAsync;
        private DataSet wsDataSet;

        public WebServiceCommand(string connectionString, string commandText, int wsTimeout, int dbConnectionTimeout)
            : this(connectionString, commandText, wsTimeout, dbConnectionTimeout, false)
        {
        }

        /// <summary>
        /// wsTimeout bounds each web-service call, dbConnectionTimeout the service's own database
        /// connection, both in seconds. With executeAsync, Execute only starts the call and the
        /// result is merged when it arrives.
        /// </summary>
        public WebServiceCommand(string connectionString, string commandText, int wsTimeout, int dbConnectionTimeout, bool executeAsync)
        {
            service.Url = connectionString;
            service.Timeout = wsTimeout * 1000;
            service.FillCompleted += OnFillCompleted;
            this.commandText = commandText;
            this.dbConnectionTimeout = dbConnectionTimeout;
            this.executeAsync = executeAsync;
        }

        public List<WSDBParameter> Parameters { get { return parameters; } }

        public DataSet WSDataSet { get { return wsDataSet; } }

        public void InitializeWSDataSet()
        {
            wsDataSet = new DataSet();
        }

        public void Execute()
        {
            if (executeAsync)
            {
                service.FillAsync(commandText, parameters.ToArray(), dbConnectionTimeout, wsDataSet);
            }
            else
            {
                wsDataSet.Merge(service.Fill(commandText, parameters.ToArray(), dbConnectionTimeout));
            }
        }

        private void OnFillCompleted(object sender, FillCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                ((DataSet)e.UserState).Merge(e.Result);
            }
        }
    }

    /// <summary>One parameter of a web-service command; Type names its SQL type.</summary>
    public class WSDBParameter
    {
        public WSDBParameter()
        {
        }

        public WSDBParameter(string name, object value, SqlDbType type, ParameterDirection direction, int size)
        {
            Name = name;
            Value = value;
            Type = type.ToString();
            Direction = direction;
            Size = size;
        }

        public string Name { get; set; }
        public string Type { get; set; }
        public ParameterDirection Direction { get; set; }
        public object Value { get; set; }
        public int Size { get; set; }
    }
}
