using System;
using AllaTo.Framework.Panasonic9700.Data;
using AllaTo.Framework.SqlServerCeUtilities;

namespace Examples
{
    /// <summary>Panasonic 9700 local buffer: creates it from a connection string and prints its schema check.</summary>
    public static class Buffer
    {
        public static void Run(string[] args)
        {
            string connectionString = args.Length > 0 ? args[0] : "Data Source=buffer.sdf";
            new Panasonic9700LocalBufferDatabase().CreateOrUpdateDatabase(connectionString);
            var utils = new DatabaseUtils(connectionString);
            Console.WriteLine("schema check: " + utils.GetDatabaseSchemaVersion(new Version("1.0.0.0")));
            Console.WriteLine("stored version: " + utils.GetCurrentVersion());
        }
    }
}
