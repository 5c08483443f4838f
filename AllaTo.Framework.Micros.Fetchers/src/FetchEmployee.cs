/*
 * Offers employee data only through the table-taking Fetch, which returns the caller's table as
 * is; the parameterless Fetch and Update both throw NotSupportedException.
 */
using System;
using System.Data;

namespace AllaTo.Framework.Micros.Fetchers
{
    public class FetchEmployee : IDataFetcher, IFetchEmployee
    {

        #region IDataFetcher Members

        public DataTable Fetch()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IFetchEmployee Members

        /// <summary>
        /// Hands back the same instance rather than a copy, so later edits show on both sides; null
        /// in gives null out.
        /// </summary>
        public DataTable Fetch(DataTable notPushedTable)
        {
            return notPushedTable;
        }

        #endregion

        #region IUpdate Members

        public int Update(DataTable t)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
