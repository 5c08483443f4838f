/*
 * Reads rows into a DataTable and writes a changed table back.
 */
namespace AllaTo.Framework
{
    using System.Data;

    public interface IDataFetcher
    {
        DataTable Fetch();
        DataTable Fetch(DataTable notPushedTable);
        int Update(DataTable t);
    }
}
