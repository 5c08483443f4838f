/*
 * Creates or upgrades the local buffer database at a connection string.
 */
namespace AllaTo.Framework
{
    public interface ILocalBufferDatabase
    {
        void CreateOrUpdateDatabase(string connectionString);
    }
}
