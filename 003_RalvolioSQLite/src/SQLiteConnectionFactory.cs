/*
 * Wraps a SQLite database file in a Ralvolio SqlConnection by handing the stored string to
 * SqlConnectionHelper on each call, so every call gets a new connection object.
 */
using Ralvolio.Core.DataAccess;
using Microsoft.Data.Sqlite;
using System.Data.Common;

namespace Ralvolio.SQLite
{
    public class SQLiteConnectionFactory : IDbConnectionFactory
    {
        /// <summary>
        /// Used as a file path rather than a full connection string, because SqlConnectionHelper
        /// prefixes it with "Data Source=".
        /// </summary>
        public string ConnectionString { get; }
        public SQLiteConnectionFactory(string connectionString)
        {
            ConnectionString = connectionString;
        }
        public SqlConnection CreateDbConnection(bool canReadUncommitted)
        {
            return SqlConnectionHelper.CreateRalvolioSqlConnection(ConnectionString);
        }
    }
}
