namespace AllaTo.Framework
{
    /// <summary>
    /// Data fetcher for employee rows; the container registers it by this interface.
    /// </summary>
    public interface IFetchEmployee : IDataFetcher
    {
    }
}
