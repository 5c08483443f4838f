namespace AllaTo.Framework
{
    /// <summary>
    /// Data fetcher for device rows; the container registers it by this interface.
    /// </summary>
    public interface IFetchDevices : IDataFetcher
    {
    }
}
