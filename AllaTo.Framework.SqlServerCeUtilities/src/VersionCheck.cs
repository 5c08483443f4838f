/*
 * Results of comparing a database's stored schema version with an expected one.
 */
namespace AllaTo.Framework.SqlServerCeUtilities
{
    public enum VersionCheck
    {
        Failed,
        Equal,
        NewerVersion,
        OlderVersion,
        DatabaseNotFound,
    }
}
