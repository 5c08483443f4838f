using System.Data;
using System.Data.SqlClient;

namespace AllaTo.Framework.Panasonic9700.Data
{
    /// <summary>
    /// Runs the output procedure that the configuration's OutputCommand names on the output
    /// database, once for each raw row, with the row as @RawData.
    /// </summary>
    public class SqlOutputCommand : IOutputCommand
    {
        private readonly IFrameworkConfiguration _configuration;

        public SqlOutputCommand(IFrameworkConfiguration configuration)
        {
            _configuration = configuration;
        }

        public string[] RawData { get; set; }

        public void Execute()
        {
            using (var connection = new SqlConnection(_configuration.OutputConnectionString))
            {
                connection.Open();
                var command = new SqlCommand(_configuration.OutputCommand, connection) {CommandType = CommandType.StoredProcedure};
                var rawData = command.Parameters.Add("@RawData", SqlDbType.NVarChar, 4000);
                foreach (string row in RawData)
                {
                    rawData.Value = row;
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
