/*
 * Manages a SQL Server CE database file named by a connection string. It creates the file and runs
 * the embedded schema script when the file is absent, deletes it, reads and compares the version
 * held in _AppInfo, and runs scripts split on GO lines inside one transaction. RunScript passes
 * each piece through four guard helpers in order. The create and alter guards first query
 * INFORMATION_SCHEMA through the same command, so its text and parameters are replaced before the
 * statement itself runs. A piece runs only when a guard accepts it, which lets a schema script be
 * rerun without recreating existing tables or columns.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Text.RegularExpressions;
using AllaTo.Framework.SqlServerCeUtilities.Scripts;
using Common.Logging;

namespace AllaTo.Framework.SqlServerCeUtilities
{
    public class DatabaseUtils
    {
        /// <summary>
        /// The match is case-sensitive and unanchored, so lowercase "alter table" never matches.
        /// For "ALTER TABLE Orders ADD Notes nvarchar(100)", group 1 is "Orders" and group 2 is
        /// "Notes", and a single literal space must come before ADD.
        /// </summary>
        private static readonly Regex _extractAlterTableNamesRegex =
            new Regex(@"ALTER TABLE\s+([^ ,]+) ADD\s+([^ ,]+)(?:\s*,\s*([^ ,]+))*\s+");

        /// <summary>
        /// The match is case-sensitive. For "CREATE TABLE Orders (Id int)", group 1 is "Orders",
        /// and the name must be followed by whitespace.
        /// </summary>
        private static readonly Regex _extractCreateTableNameRegex =
            new Regex(@"CREATE TABLE\s+([^ ,]+)(?:\s*,\s*([^ ,]+))*\s+");

        protected ILog _logger;
        private readonly string _connectionString;

        public DatabaseUtils(string connectionString)
        {
            _connectionString = connectionString;
            // GetType() gives the runtime type, so a derived class logs under its own name.
            _logger = LogManager.GetLogger(GetType());
        }

        #region Public Methods

        public void CreateDatabase()
        {
            using (var con = new SqlCeConnection(_connectionString))
            {
                // con.Database is used as the file path. An existing file is left as it is, and no
                // schema script runs against it.
                if (File.Exists(con.Database) == false)
                {
                    using (var e = new SqlCeEngine(_connectionString))
                    {
                        e.CreateDatabase();
                    }

                    var result = Scripts.Scripts.schema_create;
                    // An empty or whitespace-only schema script is skipped. Otherwise it goes
                    // through RunScript, so its guards apply to every statement.
                    if (result.Trim().Length > 0)
                    {
                        RunScript(result);
                    }
                }
            }
        }

        public void DeleteDatabase()
        {
            using (var con = new SqlCeConnection())
            {
                con.ConnectionString = _connectionString;
                // Nothing happens when the file is already absent.
                if (File.Exists(con.Database))
                {
                    //db exists, delete
                    File.Delete(con.Database);
                }
            }
        }

        /// <summary>
        /// Reads the version stored in _AppInfo, as CheckVersion does; any failure, including a
        /// missing file, table or row, gives null.
        /// </summary>
        public Version GetCurrentVersion()
        {
            try
            {
                using (var con = new SqlCeConnection(_connectionString))
                {
                    var cmd = con.CreateCommand();
                    cmd.CommandText = "SELECT Value FROM _AppInfo WHERE Property = 'Version'";
                    con.Open();
                    return new Version((string) cmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public IDbDataParameter GetParameter(string parameterName, SqlDbType dbType, int size, int precision,
            object value)
        {
            IDbDataParameter p = new SqlCeParameter(parameterName, dbType, size);
            // Precision is narrowed to a byte without a check, so only values from 0 to 255 carry
            // over unchanged.
            p.Precision = (byte) precision;
            p.Value = value;
            return p;
        }

        /// <summary>
        /// Runs the the specified SQlCE script. SQL must be seperated by GO on its own line.
        /// For example:
        /// "insert into PackerList (Id, PackerName) Values(1, 'Bob')
        ///  
        ///  GO
        /// 
        /// insert into PackerList (Id, PackerName) Values(2, 'Mary')"
        /// 
        /// </summary>
        /// <param name="script">The contents of script, with SQL statments delimited by "GO" terminators.</param>
        /// <returns>Success.</returns>

        public bool RunScript(string script)
        {
            // Splitting needs "GO" on a line of its own, with CRLF or LF line endings.
            var statements = ParseScriptToCommands(script);
            using (var connection = new SqlCeConnection(_connectionString))
            {
                var cmd = new SqlCeCommand {Connection = connection};
                connection.Open();
                // The transaction is set on the command because the guard queries and the
                // statements all run through it. Nothing is kept until the Commit after the loop.
                var transaction = connection.BeginTransaction();
                cmd.Transaction = transaction;
                foreach (var commandText in statements)
                {
                    try
                    {
                        // The guards are tried in this order and the first one that returns true
                        // decides. Guards that ran before it have already overwritten
                        // cmd.CommandText, which is why the text is set again below. Pieces that
                        // are empty after trimming are skipped, such as the one after a trailing
                        // GO.
                        if (commandText.Trim().Length > 0 &&
                            (_CanExecuteCreateTableScript(cmd, commandText) ||
                             _CanExecuteAlterTableScript(cmd, commandText) || _CanExecuteUpdateScript(cmd, commandText) ||
                             _CanExecuteInsertScript(cmd, commandText)))
                        {
                            _logger.Debug(m => m("Executing script: '{0}'", commandText));
                            cmd.CommandText = commandText;
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            _logger.Debug(m => m("Script has been ignored: '{0}'", commandText));
                        }
                    }
                    catch (SqlCeException ex)
                    {
                        // Statements run on the command, which is enlisted in the transaction, so
                        // a failure undoes the statements before it as well.
                        transaction.Rollback();
                        // The wrapped exception carries the whole script and the failing piece.
                        // Because every failure throws, true is the only value this method
                        // returns.
                        throw new Exception(
                            String.Format("Unable to run Script:\r\n{0}\r\nFailed at\r\n{1}", script, commandText),
                            ex);
                    }
                }
                transaction.Commit();
                return true;
            }
        }

        private bool _CanExecuteInsertScript(SqlCeCommand cmd, string commandText)
        {
            // The text is upper-cased and left-trimmed, so "  insert into ..." is accepted. No
            // schema check is made for inserts.
            return commandText.ToUpper().TrimStart().StartsWith("INSERT INTO");
        }

        private bool _CanExecuteUpdateScript(SqlCeCommand cmd, string commandText)
        {
            // Any piece starting with UPDATE is accepted, with no check against the current schema
            // or data.
            return commandText.ToUpper().TrimStart().StartsWith("UPDATE");
        }

        #endregion

        public VersionCheck GetDatabaseSchemaVersion(Version expectedVersion)
        {
            // The file check comes first, so a missing file reports DatabaseNotFound rather than
            // the Failed that a failed open would give in CheckVersion.
            if (!VerifyDatabaseExists())
                return VersionCheck.DatabaseNotFound;
            return CheckVersion(expectedVersion);
        }

        #region Helpers

        /// <summary>
        /// Reads from _AppInfo, as GetCurrentVersion does; any error, missing row or unparseable
        /// value yields Failed.
        /// </summary>
        protected VersionCheck CheckVersion(Version expectedVersion)
        {
            var result = VersionCheck.Failed;
            try
            {
                Version databaseVersion;
                using (var con = new SqlCeConnection(_connectionString))
                {
                    con.Open();
                    var cmd = new SqlCeCommand("SELECT value from _AppInfo WHERE property = 'Version'", con);
                    databaseVersion = new Version((string) cmd.ExecuteScalar());
                    // Exactly one of these comparisons holds. Version compares component by
                    // component, so a stored "1.2" against an expected 1.10 gives OlderVersion,
                    // because 2 < 10.
                    if (databaseVersion == expectedVersion) result = VersionCheck.Equal;
                    if (databaseVersion > expectedVersion) result = VersionCheck.NewerVersion;
                    if (databaseVersion < expectedVersion) result = VersionCheck.OlderVersion;
                }
            }
            catch (Exception ex)
            {
                result = VersionCheck.Failed;
            }

            return result;
        }

        private static bool _CanExecuteAlterTableScript(SqlCeCommand cmd, string commandText)
        {
            string tableName;
            string columnName;
            _GetTableAndColumnName(commandText, out tableName, out columnName);

            // A piece the regex does not match is not treated as an ALTER TABLE ADD.
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(columnName))
                return false;

            cmd.CommandText =
                "SELECT COUNT(TABLE_NAME) " +
                "FROM INFORMATION_SCHEMA.COLUMNS " +
                "WHERE TABLE_NAME = @tableName AND COLUMN_NAME = @columnName";
            // Parameters are cleared before the query so none remain from an earlier guard. They
            // are cleared again after it, so the statement run next has no leftover parameters.
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@tableName", tableName);
            cmd.Parameters.AddWithValue("@columnName", columnName);

            var count = (int) cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            // This is true only when the column does not exist yet, so rerunning the same ALTER
            // TABLE ADD is skipped rather than failing.
            return (count == 0);
        }

        private static bool _CanExecuteCreateTableScript(SqlCeCommand cmd, string commandText)
        {
            string tableName = _GetTableName(commandText);

            if (string.IsNullOrEmpty(tableName))
                return false;

            cmd.CommandText =
                "SELECT COUNT(TABLE_NAME) " +
                "FROM INFORMATION_SCHEMA.TABLES " +
                "WHERE TABLE_NAME = @tableName";
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@tableName", tableName);

            var count = (int) cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            // This is true only when no table of that name exists, so a CREATE TABLE for an
            // existing table is skipped.
            return (count == 0);
        }

        private static void _GetTableAndColumnName(string commandText, out string tableName, out string columnName)
        {
            Match m = _extractAlterTableNamesRegex.Match(commandText);
            // Only groups 1 and 2 are read, and names captured by group 3 are not checked. Both
            // outputs are null when there is no match.
            tableName = m.Success
                ? m.Groups[1].Value
                : null;
            columnName = m.Success
                ? m.Groups[2].Value
                : null;
        }

        private static string _GetTableName(string commandText)
        {
            Match m = _extractCreateTableNameRegex.Match(commandText);

            if (!m.Success)
                return null;

            return m.Groups[1].Value;
        }

        private string[] ParseScriptToCommands(string strScript)
        {
            // Case-insensitive, so "go" works too; only a line holding nothing but "GO" splits.
            string[] statements = Regex.Split(strScript, @"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            // The pieces keep their surrounding line breaks. A script ending in GO yields an empty
            // last piece.
            return statements;
        }

        private bool VerifyDatabaseExists()
        {
            var found = false;
            using (var con = new SqlCeConnection(_connectionString))
            {
                // The connection is never opened. It is built only to read the file path from the
                // connection string.
                if (File.Exists(con.Database))
                {
                    found = true;
                }
            }
            return found;
        }

        #endregion
    }
}
