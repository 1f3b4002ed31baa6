/*
 * Gives each test its own SQLite file. The constructor creates the file from RalvolioSchema.sql,
 * which is read from the test binaries' folder. Run executes one statement batch on a fresh
 * connection scope, and Dispose removes the file.
 */
using Ralvolio.Core.DataAccess;
using Ralvolio.SQLite;

namespace Ralvolio.Core.DataAccess.Tests
{
    /// <summary>
    /// A database file built from the shipped schema, reached through SQLiteConnectionFactory.
    /// </summary>
    public class Database : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance means no two tests ever share a database file.
        /// </summary>
        public string FilePath { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        public IConnectionScopeProvider Provider { get; }

        public Database()
        {
            // Provider is set before the schema runs, because Run opens its connection scope
            // through it.
            Provider = new OwningConnectionScopeProvider(new SQLiteConnectionFactory(FilePath));
            Run(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "RalvolioSchema.sql")));
        }

        public void Run(string sql, Dictionary<string, object> parameters = null)
        {
            using var scope = Provider.CreateConnectionScope();
            using var command = scope.Connection.CreateCommand(sql, parameters);
            command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            // Pooled connections could still hold the file open, so the pools are cleared before
            // the delete.
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            File.Delete(FilePath);
        }
    }
}
