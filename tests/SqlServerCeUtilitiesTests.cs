using System;
using System.Data.SqlServerCe;
using System.IO;
using AllaTo.Framework.SqlServerCeUtilities;
using Xunit;

namespace AllaTo.Tests
{
    /// <summary>A data file of its own for each test, deleted after it.</summary>
    public abstract class DataFileTests : IDisposable
    {
        protected readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdf");

        protected string ConnectionString
        {
            get { return "Data Source=" + _file; }
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        protected object Scalar(string sql, string rawData = null)
        {
            using (var con = new SqlCeConnection(ConnectionString))
            {
                con.Open();
                var command = new SqlCeCommand(sql, con);
                command.Parameters.AddWithValue("@RawData", rawData);
                return command.ExecuteScalar();
            }
        }
    }

    public class SqlServerCeUtilitiesTests : DataFileTests
    {
        [Fact]
        public void CreateDatabaseRunsTheSchemaAndDeleteDatabaseRemovesTheFile()
        {
            var utils = new DatabaseUtils(ConnectionString);
            utils.CreateDatabase();
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM ClientConfig"));
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM ClientDefectsConfiguration"));
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM ConfigurationOverride"));
            utils.DeleteDatabase();
            Assert.False(File.Exists(_file));
        }

        [Fact]
        public void RunScriptSkipsWhatExistsRunsInsertAndUpdateAndIgnoresTheRest()
        {
            var utils = new DatabaseUtils(ConnectionString);
            utils.CreateDatabase();
            string script = "CREATE TABLE T (Id INT IDENTITY (1,1) NOT NULL, A INT, PRIMARY KEY (Id))\r\nGO\r\n" +
                "ALTER TABLE T ADD B INT \r\nGO\r\n" +
                "INSERT INTO T (A) VALUES (1)\r\nGO\r\n" +
                "UPDATE T SET B = A + 1\r\nGO\r\n" +
                "DELETE FROM T";
            Assert.True(utils.RunScript(script));
            // Run again: the table and column exist, so only INSERT and UPDATE run; DELETE never does.
            utils.RunScript(script);
            Assert.Equal(2, Scalar("SELECT COUNT(*) FROM T WHERE B = 2"));

            // A failing statement undoes the statements before it.
            var ex = Assert.Throws<Exception>(() => utils.RunScript("INSERT INTO T (A) VALUES (9)\r\nGO\r\nINSERT INTO Missing (A) VALUES (1)"));
            Assert.Contains("INSERT INTO Missing", ex.Message);
            Assert.IsType<SqlCeException>(ex.InnerException);
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM T WHERE A = 9"));

            // GO splits only on a line of its own, whatever the line ends with.
            utils.RunScript("CREATE TABLE Cargo\r\n(A INT)\nGO\nINSERT INTO Cargo (A) VALUES (1)");
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM Cargo"));
        }

        [Theory]
        [InlineData(null, VersionCheck.DatabaseNotFound)]
        [InlineData("", VersionCheck.Failed)]
        [InlineData("1.2.0.0", VersionCheck.Equal)]
        [InlineData("1.1.0.0", VersionCheck.OlderVersion)]
        [InlineData("2.0", VersionCheck.NewerVersion)]
        public void GetDatabaseSchemaVersionComparesTheStoredVersion(string stored, VersionCheck expected)
        {
            var utils = new DatabaseUtils(ConnectionString);
            if (stored != null)
            {
                utils.CreateDatabase();
                utils.RunScript("CREATE TABLE _AppInfo (Property NVARCHAR(50) NOT NULL, Value NVARCHAR(50))");
                if (stored.Length > 0)
                    Scalar("INSERT INTO _AppInfo (Property, Value) VALUES ('Version', @RawData)", stored);
            }
            Assert.Equal(expected, utils.GetDatabaseSchemaVersion(new Version("1.2.0.0")));
            Assert.Equal(string.IsNullOrEmpty(stored) ? null : new Version(stored), utils.GetCurrentVersion());
        }
    }
}
