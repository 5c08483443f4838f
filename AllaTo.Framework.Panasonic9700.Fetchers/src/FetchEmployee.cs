using System;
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
        /// Always throws; callers must use the overload that takes a table.
        /// </summary>
        public DataTable Fetch()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the given table itself, so changes made through either reference show in both;
        /// null returns null.
        /// </summary>
        public DataTable Fetch(DataTable notPushedTable)
        {
            return notPushedTable;
        }

        /// <summary>
        /// Always throws; these rows cannot be updated through this class.
        /// </summary>
        public int Update(DataTable t)
        {
            throw new NotSupportedException();
        }
    }
}
