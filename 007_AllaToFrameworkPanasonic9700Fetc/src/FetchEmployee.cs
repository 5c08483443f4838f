using System.Data;

using Common.Logging;


using AllaTo.Framework.Panasonic9700.Data;



using System.Data.SqlClient;
using System.Data.SqlServerCe;


namespace AllaTo.Framework.Panasonic9700.Fetchers
{
    public class FetchEmployee : IDataFetcher, IFetchEmployee
    {
        /// <summary>
        /// Construct the FetchEmployee.
        /// </summary>
        public FetchEmployee()
        { }

        /// <summary>
        /// Returns the given table itself, so changes made through either reference show in both;
        /// null returns null.
        /// </summary>
        public DataTable Fetch(DataTable notPushedTable)
        {
            return notPushedTable;
        }
    }
}
