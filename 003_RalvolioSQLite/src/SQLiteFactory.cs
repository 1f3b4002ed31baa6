/*
 * Builds parameterised SQLite commands for the Ralvolio data layer. Each dictionary entry becomes
 * one named parameter, and the connection must be a SqliteConnection for the cast to succeed.
 */
using Ralvolio.Core.DataAccess;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlTypes;
using Microsoft.Data.Sqlite;

namespace Ralvolio.SQLite
{
    public class SQLiteFactory : IDbFactory
    {
        public DbCommand CreateCommand(DbConnection connection, string query, Dictionary<string, object> parameters)
        {
            // An InvalidCastException is thrown here if the connection was created by another
            // provider.
            var command = (SqliteCommand)connection.CreateCommand();

            command.CommandText = query;

            // A null dictionary gives a command with no parameters.
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    // Keys must carry the same prefix the query uses, such as "$p0" or "@id", for
                    // the values to bind.
                    command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                }
            }

            return command;
        }

        public DbDataAdapter CreateDataAdapter(DbConnection connection, string query)
        {
            return null;
        }
    }

}
