using System;
using System.Data;
using AllaTo.Framework;
using AllaTo.Framework.Micros.Fetchers;

namespace Examples
{
    /// <summary>
    /// AllaTo.Framework.Micros.Fetchers: hands a table of the given employee names (not yet
    /// pushed) to each Micros fetcher and shows what comes back; Update is refused.
    /// </summary>
    public static class MicrosFetchers
    {
        public static void Run(string[] args)
        {
            var notPushed = new DataTable("NotPushed");
            notPushed.Columns.Add("Name");
            foreach (string name in args.Length > 0 ? args : new[] { "Anna", "Ben" })
            {
                notPushed.Rows.Add(name);
            }
            foreach (IDataFetcher fetcher in new IDataFetcher[] { new FetchAttendance(), new FetchDevices(), new FetchEmployee() })
            {
                DataTable fetched = fetcher.Fetch(notPushed);
                Console.WriteLine("{0}: {1} rows, the same table: {2}", fetcher.GetType().Name, fetched.Rows.Count, ReferenceEquals(fetched, notPushed));
                try
                {
                    fetcher.Update(fetched);
                }
                catch (NotSupportedException)
                {
                    Console.WriteLine("{0}: Update is not supported", fetcher.GetType().Name);
                }
            }
        }
    }
}
