namespace AllaTo.Framework
{
    /// <summary>
    /// Data fetcher for attendance rows; the container registers it by this interface.
    /// </summary>
    public interface IFetchAttendance : IDataFetcher
    {
    }
}
