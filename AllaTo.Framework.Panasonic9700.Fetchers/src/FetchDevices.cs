using System;
using System.Data;

using Common.Logging;


using AllaTo.Framework.Panasonic9700.Data;



using System.Data.SqlClient;
using System.Data.SqlServerCe;


namespace AllaTo.Framework.Panasonic9700.Fetchers
{
    public class FetchDevices : IDataFetcher, IFetchDevices
    {
        /// <summary>
        /// Construct the FetchDevices.
        /// </summary>
        public FetchDevices()
        { }

        /// <summary>
        /// Always throws; callers must use the overload that takes a table.
        /// </summary>
        public DataTable Fetch()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Hands back the caller's own table object unchanged, so later edits reach the caller;
        /// null yields null.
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
