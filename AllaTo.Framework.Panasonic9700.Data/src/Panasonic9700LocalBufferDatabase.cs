using AllaTo.Framework.SqlServerCeUtilities;
using AllaTo.Framework.Panasonic9700.Data.Scripts;
using System;

namespace AllaTo.Framework.Panasonic9700.Data
{
    /// <summary>
    /// Zarządza schematem bazy danych lokalnego bufora.
    /// </summary>
    public class Panasonic9700LocalBufferDatabase : ILocalBufferDatabase
    {
        /// <summary>
        /// Wersja schematu BD (pokrywa tylko przypadek automatycznego zarządzania schematem).
        /// </summary>
        private const string SchemaVersion = "1.0.0.0";

        /// <summary>
        /// Kasuje bazę danych lokalnego bufora.
        /// </summary>
        /// <param name="connectionString">Parametry połączenia do bazy lokalnego bufora.</param>
        public void DeleteDatabase(string connectionString)
        {
            // DeleteDatabase needs no existing schema and does not recreate anything afterwards.
            var utils = new DatabaseUtils(connectionString);
            utils.DeleteDatabase();
        }

        /// <summary>
        /// Resetuje bazę danych lokalnego bufora.
        /// </summary>
        /// <param name="connectionString">Parametry połączenia do bazy lokalnego bufora.</param>
        public void ResetDatabase(string connectionString)
        {
            var utils = new DatabaseUtils(connectionString);
            // Deleting first makes the following check report DatabaseNotFound, so the schema is rebuilt
            // from scratch and all buffered rows are lost.
            utils.DeleteDatabase();
            CreateOrUpdateDatabase(connectionString);
        }

        /// <summary>
        /// Tworzy lub uaktualnia bazę danych lokalnego bufora.
        /// </summary>
        /// <param name="connectionString">Parametry połączenia do bazy lokalnego bufora.</param>
        public void CreateOrUpdateDatabase(string connectionString)
        {
            // Each call builds its own DatabaseUtils from the given connection string. No state is
            // kept between calls.
            var utils = new DatabaseUtils(connectionString);

            // Only a DatabaseNotFound result creates the database and runs the create script. Any other
            // result leaves the file as it is, so changing SchemaVersion alone does not migrate an
            // existing buffer.
            if (utils.GetDatabaseSchemaVersion(new Version(SchemaVersion)) == VersionCheck.DatabaseNotFound)
            {
                utils.CreateDatabase();
                // The schema script runs only right after CreateDatabase, so it always targets a
                // fresh, empty database.
                utils.RunScript(Data.Scripts.Scripts.schema_create);
            }
        }
    }
}
