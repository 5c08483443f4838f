using System;
using System.Data;
using AllaTo.Framework;
using Micros = AllaTo.Framework.Micros.Fetchers;
using Panasonic = AllaTo.Framework.Panasonic9700.Fetchers;
using Xunit;

namespace AllaTo.Tests
{
    public class FetchersTests
    {
        [Fact]
        public void FetchHandsBackTheCallersTableAndRefusesTheRest()
        {
            foreach (IDataFetcher fetcher in new IDataFetcher[] { new Micros.FetchAttendance(), new Micros.FetchDevices(), new Micros.FetchEmployee(),
                                                                 new Panasonic.FetchAttendance(), new Panasonic.FetchDevices(), new Panasonic.FetchEmployee() })
            {
                var table = new DataTable();
                Assert.Same(table, fetcher.Fetch(table));
                Assert.Throws<NotSupportedException>(() => fetcher.Fetch());
                Assert.Throws<NotSupportedException>(() => fetcher.Update(table));
            }
        }
    }
}
