/*
 * Tests the data-access layer on SQLite: a database file reached through SqlConnectionHelper and
 * the Database fixture's provider, and in-memory databases loaded from CSV files. The tests check
 * nested and unmatched transaction calls, what Execute returns, and which scopes own and close
 * their connection. Each test gets a fresh Database, disposed after the test.
 */
using System.Globalization;
using Ralvolio.Core.DataAccess;
using Ralvolio.SQLite;

namespace Ralvolio.Core.DataAccess.Tests
{
    public class ConnectionTests : IDisposable
    {
        /// <summary>
        /// Created per test, since xunit builds a new class instance for each test.
        /// </summary>
        readonly Database m_Database = new Database();

        public void Dispose() => m_Database.Dispose();

        [Fact]
        public void DatabaseFileRunsParameterisedCommandsAndTransactions()
        {
            using var connection = SqlConnectionHelper.CreateRalvolioSqlConnection(m_Database.FilePath);
            // Only the leading major.minor digits of the version are checked.
            Assert.Matches(@"^\d+\.\d+", connection.GetServerVersion());

            connection.BeginTransaction();
            // A second BeginTransaction while one is open throws; after the commit, both commit
            // and rollback throw because no transaction is open.
            Assert.Throws<SqlConnectionException>(() => connection.BeginTransaction());
            connection.CreateCommand("INSERT INTO SYS_REGISTRY VALUES (@Chapter, @Key, @Value)",
                new Dictionary<string, object> { ["@Chapter"] = "C", ["@Key"] = "rolled back", ["@Value"] = "1" }).ExecuteNonQuery();
            connection.RollbackTransaction();

            connection.BeginTransaction();
            connection.CreateCommand("INSERT INTO SYS_REGISTRY VALUES (@Chapter, @Key, @Value)",
                new Dictionary<string, object> { ["@Chapter"] = "C", ["@Key"] = "kept", ["@Value"] = "it's 2" }).ExecuteNonQuery();
            connection.CommitTransaction();
            Assert.Throws<SqlConnectionException>(() => connection.CommitTransaction());
            Assert.Throws<SqlConnectionException>(() => connection.RollbackTransaction());
            connection.Close();

            // A second connection from the factory sees what was committed only.
            using var scope = m_Database.Provider.CreateConnectionScope();
            // The count is 1 because the rolled-back row is gone; the apostrophe in the kept value
            // survives because it travels as a parameter.
            Assert.Equal("1", scope.Connection.Execute("SELECT COUNT(*) FROM SYS_REGISTRY").m_Value);
            Assert.Equal("it's 2", scope.Connection.Execute("SELECT REG_VALUE FROM SYS_REGISTRY WHERE REG_KEY = @Key",
                new Dictionary<string, object> { ["@Key"] = "kept" }).m_Value);
        }

        [Fact]
        public void ExecuteGivesFirstValueAndTypeOrAnEmptyField()
        {
            m_Database.Run("INSERT INTO SYS_PARAM (PARAM_PART, PARAM_NAME, PARAM_DEFAULT) VALUES ('P', 'N', 'x'), ('P', 'M', 'y')");
            using var scope = m_Database.Provider.CreateConnectionScope();

            // Execute gives the first column of the first row along with its type name; ordered by
            // name, M comes before N, so the value is y.
            var field = scope.Connection.Execute("SELECT PARAM_DEFAULT, PARAM_NAME FROM SYS_PARAM ORDER BY PARAM_NAME");
            Assert.Equal("y", field.m_Value);
            Assert.Equal("TEXT", field.m_Type);

            // A query with no rows gives empty strings for both value and type.
            var empty = scope.Connection.Execute("SELECT PARAM_DEFAULT FROM SYS_PARAM WHERE PARAM_NAME = 'none'");
            Assert.Equal("", empty.m_Value);
            Assert.Equal("", empty.m_Type);

            // A connection made without an entry formatter still gives the value.
            using var unformatted = new SqlConnection(new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + m_Database.FilePath), new SQLiteFactory(), null);
            Assert.Equal("1.5", unformatted.Execute("SELECT 1.5").m_Value);
        }

        [Fact]
        public void ExecuteRunsAStatementThatFailedOnAnOpenConnectionOnlyOnce()
        {
            m_Database.Run("CREATE TABLE LOG (ENTRY TEXT)");
            using var scope = m_Database.Provider.CreateConnectionScope();
            // The INSERT in the batch succeeds before the SELECT fails; the count of 1 shows
            // Execute did not run the batch again after the failure.
            Assert.ThrowsAny<System.Exception>(() => scope.Connection.Execute("INSERT INTO LOG VALUES ('x'); SELECT * FROM NO_SUCH_TABLE"));
            Assert.Equal("1", scope.Connection.Execute("SELECT COUNT(*) FROM LOG").m_Value);
        }

        [Fact]
        public void CsvFilesLoadIntoMemoryAndMissingFilesFail()
        {
            string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            // Semicolons separate the fields and the header row names the columns, including the
            // quoted "Unit Price"; the de-CH culture is passed in, and the value 1,5 reads back
            // unchanged.
            File.WriteAllText(csv, "Article;\"Unit Price\"\nA-1;2,50\nB-2;\"1,5\"\n");
            try
            {
                var factory = new SQLiteConnectionFactoryForInMemoryCsv(new Dictionary<string, string> { [csv] = "ARTICLES" }, new CultureInfo("de-CH"));
                using var connection = factory.CreateDbConnection(false);
                Assert.Equal("2", connection.Execute("SELECT COUNT(*) FROM ARTICLES").m_Value);
                Assert.Equal("1,5", connection.Execute("SELECT \"Unit Price\" FROM ARTICLES WHERE Article = 'B-2'").m_Value);

                var missing = new SQLiteConnectionFactoryForInMemoryCsv(new Dictionary<string, string> { [csv + ".missing"] = "T" }, CultureInfo.InvariantCulture);
                // A missing CSV file fails when the connection is made, with a
                // FileNotFoundException inside the SqlConnectionException.
                var exception = Assert.Throws<SqlConnectionException>(() => missing.CreateDbConnection(false));
                Assert.IsType<FileNotFoundException>(exception.InnerException);
            }
            finally
            {
                File.Delete(csv);
            }
        }

        [Fact]
        public void OwningScopesCloseTheirConnectionAndNonOwningScopesLeaveItOpen()
        {
            string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            File.WriteAllText(csv, "A\n1\n");
            try
            {
                // The in-memory database lives only while its connection stays open.
                var factory = new SQLiteConnectionFactoryForInMemoryCsv(new Dictionary<string, string> { [csv] = "T" }, CultureInfo.InvariantCulture);
                SqlConnection owned;
                using (var scope = new OwningConnectionScopeProvider(factory).CreateConnectionScope(false))
                {
                    owned = scope.Connection;
                    Assert.Equal("1", owned.Execute("SELECT A FROM T").m_Value);
                }
                // Once the owning scope is disposed, its connection no longer sees table T, so the
                // in-memory data went with it.
                Assert.Contains("no such table", Assert.ThrowsAny<System.Exception>(() => owned.Execute("SELECT A FROM T")).Message);

                using var shared = factory.CreateDbConnection(false);
                var provider = new NonOwningConnectionScopeProvider(shared);
                using (var scope = provider.CreateConnectionScope(true))
                {
                    // The non-owning scope hands out the shared connection itself and leaves it
                    // open, so T is still readable after the scope ends.
                    Assert.Same(shared, scope.Connection);
                }
                Assert.Equal("1", shared.Execute("SELECT A FROM T").m_Value);
            }
            finally
            {
                File.Delete(csv);
            }
        }
    }
}
