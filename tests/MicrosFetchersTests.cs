using System;
using System.Data;
using AllaTo.Framework;
using AllaTo.Framework.Micros.Fetchers;
using Xunit;

namespace AllaTo.Tests
{
    public class MicrosFetchersTests
    {
        [Fact]
        public void FetchHandsBackTheCallersTableAndRefusesTheRest()
        {
            foreach (IDataFetcher fetcher in new IDataFetcher[] { new FetchAttendance(), new FetchDevices(), new FetchEmployee() })
            {
                var table = new DataTable();
                Assert.Same(table, fetcher.Fetch(table));
                Assert.Throws<NotSupportedException>(() => fetcher.Fetch());
                Assert.Throws<NotSupportedException>(() => fetcher.Update(table));
            }
        }
    }
}
