// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which no registry serves and whose
// engine runs on Windows only. It holds only the members the connector calls and hands the work on
// to SQLite through Mono.Data.Sqlite: the data file named by the connection string is a SQLite file.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A connection to one data file; Database gives the file's path, read from the connection
    /// string's Data Source. As in SQL Server Compact, opening a missing file fails. No caller uses
    /// System.Transactions, so it does not enlist in an ambient transaction (under Mono a WCF call
    /// can leave one behind on a thread, and enlisted work would never be committed).
    /// </summary>
    public sealed class SqlCeConnection : IDisposable
    {
        private SqliteConnection _connection;
        private SqlCeTransaction _transaction;

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }

        public string Database
        {
            get { return DataSource(ConnectionString); }
        }

        internal SqliteConnection Inner
        {
            get { return _connection; }
        }

        public void Open()
        {
            _connection = new SqliteConnection("Data Source=" + Database + ";Version=3;FailIfMissing=True;Enlist=False");
            try
            {
                _connection.Open();
            }
            catch (SqliteException ex)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }

        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand {Connection = this};
        }

        public SqlCeTransaction BeginTransaction()
        {
            _transaction = new SqlCeTransaction(new SqliteConnection(_connection.ConnectionString));
            return _transaction;
        }

        /// <summary>
        /// As in SQL Server Compact, a transaction still open when its connection closes is rolled back.
        /// </summary>
        public void Dispose()
        {
            if (_transaction != null)
                _transaction.Dispose();
            if (_connection != null)
                _connection.Dispose();
            _connection = null;
        }

        internal static string DataSource(string connectionString)
        {
            var builder = new DbConnectionStringBuilder {ConnectionString = connectionString ?? ""};
            object value;
            if (builder.TryGetValue("Data Source", out value) || builder.TryGetValue("DataSource", out value))
                return (string) value;
            return "";
        }
    }

    /// <summary>
    /// A local transaction. As in SQL Server Compact, a command that is not enlisted in it runs on
    /// its own and is not held back by it: the enlisted commands run on a SQLite connection of the
    /// transaction's own, which Commit and Rollback end.
    /// </summary>
    public sealed class SqlCeTransaction : IDisposable
    {
        private readonly SqliteConnection _connection;
        private readonly SqliteTransaction _transaction;

        internal SqlCeTransaction(SqliteConnection connection)
        {
            _connection = connection;
            _connection.Open();
            _transaction = _connection.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        internal SqliteConnection Inner
        {
            get { return _connection; }
        }

        public void Commit()
        {
            _transaction.Commit();
            Dispose();
        }

        public void Rollback()
        {
            _transaction.Rollback();
            Dispose();
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }

    /// <summary>
    /// Creates the data file that a connection string names.
    /// </summary>
    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string _connectionString;

        public SqlCeEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            string path = SqlCeConnection.DataSource(_connectionString);
            if (File.Exists(path))
                throw new SqlCeException("The database file already exists: " + path, null);
            SqliteConnection.CreateFile(path);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One SQL statement in SQL Server Compact syntax. Before it runs on SQLite, IDENTITY columns
    /// become SQLite's INTEGER row ids and INFORMATION_SCHEMA.TABLES / COLUMNS are answered from
    /// the data file's own catalogue, names compared without case; a COUNT comes back as int, as
    /// SQL Server Compact gives both.
    /// </summary>
    public sealed class SqlCeCommand
    {
        private static readonly Regex _identity =
            new Regex(@"\bINT(EGER)?\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", RegexOptions.IgnoreCase);
        private static readonly Regex _tables = new Regex(@"\bINFORMATION_SCHEMA\.TABLES\b", RegexOptions.IgnoreCase);
        private static readonly Regex _columns = new Regex(@"\bINFORMATION_SCHEMA\.COLUMNS\b", RegexOptions.IgnoreCase);
        private static readonly Regex _count = new Regex(@"^\s*SELECT\s+COUNT\s*\(", RegexOptions.IgnoreCase);

        private readonly SqlCeParameterCollection _parameters = new SqlCeParameterCollection();

        public SqlCeCommand()
        {
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }

        public SqlCeConnection Connection { get; set; }

        public SqlCeTransaction Transaction { get; set; }

        public SqlCeParameterCollection Parameters
        {
            get { return _parameters; }
        }

        public int ExecuteNonQuery()
        {
            return Run(c => c.ExecuteNonQuery());
        }

        public object ExecuteScalar()
        {
            object value = Run(c => c.ExecuteScalar());
            if (value is long && _count.IsMatch(CommandText))
                return (int) (long) value;
            return value;
        }

        public DbDataReader ExecuteReader()
        {
            return Run(c => c.ExecuteReader());
        }

        private T Run<T>(Func<SqliteCommand, T> execute)
        {
            string text = _identity.Replace(CommandText, "INTEGER");
            text = _tables.Replace(text, "(SELECT name COLLATE NOCASE AS TABLE_NAME FROM sqlite_master WHERE type = 'table')");
            text = _columns.Replace(text,
                "(SELECT m.name COLLATE NOCASE AS TABLE_NAME, p.name COLLATE NOCASE AS COLUMN_NAME FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table')");
            var command = new SqliteCommand(text, Transaction != null ? Transaction.Inner : Connection.Inner);
            foreach (SqlCeParameter p in _parameters.Items)
                command.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value ?? DBNull.Value));
            try
            {
                return execute(command);
            }
            catch (SqliteException ex)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// The parameters of one command, bound by name (with the @ prefix) when it runs.
    /// </summary>
    public sealed class SqlCeParameterCollection
    {
        internal readonly List<SqlCeParameter> Items = new List<SqlCeParameter>();

        public SqlCeParameter AddWithValue(string parameterName, object value)
        {
            var parameter = new SqlCeParameter(parameterName, value);
            Items.Add(parameter);
            return parameter;
        }

        public void Clear()
        {
            Items.Clear();
        }
    }

    /// <summary>
    /// A named parameter value with its size and precision.
    /// </summary>
    public sealed class SqlCeParameter : DbParameter
    {
        public SqlCeParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public SqlCeParameter(string parameterName, SqlDbType dbType, int size)
        {
            ParameterName = parameterName;
            Size = size;
        }

        public override DbType DbType { get; set; }

        public override ParameterDirection Direction { get; set; }

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        public override int Size { get; set; }

        public override object Value { get; set; }

        public override void ResetDbType()
        {
        }
    }

    /// <summary>
    /// An error that the engine reports for a statement, a file or a connection.
    /// </summary>
    public class SqlCeException : DbException
    {
        public SqlCeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
