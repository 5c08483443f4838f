using System.Data;
using EZWebserviceWrapper;

namespace AllaTo.Framework.Panasonic9700.Data
{
    /// <summary>
    /// Runs the output procedure that the configuration's OutputCommand names through the SQL web
    /// service at the output connection string (an .asmx address), once for each raw row, with the
    /// row as @RawData.
    /// </summary>
    public class WebServiceOutputCommand : IOutputCommand
    {
        /// <summary>
        /// Seconds for each web-service call and for the service's own database connection.
        /// </summary>
        private const int WsTimeout = 30;
        private const int DbConnectionTimeout = 15;

        private readonly IFrameworkConfiguration _configuration;

        public WebServiceOutputCommand(IFrameworkConfiguration configuration)
        {
            _configuration = configuration;
        }

        public string[] RawData { get; set; }

        public void Execute()
        {
            var command = new WebServiceCommand(_configuration.OutputConnectionString, "EXEC " + _configuration.OutputCommand + " @RawData", WsTimeout, DbConnectionTimeout);
            var rawData = new WSDBParameter("@RawData", null, SqlDbType.NVarChar, ParameterDirection.Input, 4000);
            command.Parameters.Add(rawData);
            foreach (string row in RawData)
            {
                rawData.Value = row;
                command.InitializeWSDataSet();
                command.Execute();
            }
        }
    }
}
