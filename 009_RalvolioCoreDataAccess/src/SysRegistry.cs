/*
 * Keeps chapter/key/value entries in the SYS_REGISTRY table, reached through a connection scope
 * provider. Each call opens its own scope, binds chapter, key and, for writes, the value as
 * parameters, then runs one statement. The command is disposed before the scope. Put upserts with
 * MERGE, Get reads one value as text, and Delete removes matching rows. Any failure surfaces as
 * SysRegistryException carrying only the original message.
 */
using System;

namespace Ralvolio.Core.DataAccess
{
    /// <summary>
    /// Provides methods to read and write values using registry-like notation
    /// </summary>
    public class SysRegistry
    {
        /// <summary>
        /// Source of the per-call connection scopes; it is never null after construction.
        /// </summary>
        private readonly IConnectionScopeProvider m_ConnectionScopeProvider;

        public SysRegistry(IConnectionScopeProvider sqlConnectionScopeProvider)
        {
            // Failing here means a missing provider shows up at construction rather than at the
            // first read or write.
            m_ConnectionScopeProvider = sqlConnectionScopeProvider ?? throw new ArgumentNullException("sqlConnectionScopeProvider");
        }

        /// <summary>
        /// Stores the provided key-value pair and assigns it to a specific program
        /// </summary>
        public void Put(string chapter, string key, string value)
        {
            // Matching on chapter plus key means a repeated Put for the same pair replaces the
            // stored value instead of inserting another row.
            string sqlQuery = 
            @"
                            MERGE
                                SYS_REGISTRY AS TARGET
                            USING 
                            (
                                SELECT 
                                    @Chapter, 
                                    @Key, 
                                    @Value
                            ) AS SOURCE (REG_CHAPTER, REG_KEY, REG_VALUE)
                            ON 
                            (
                                TARGET.REG_CHAPTER = SOURCE.REG_CHAPTER
                                AND TARGET.REG_KEY = SOURCE.REG_KEY
                            )
                            WHEN MATCHED THEN
                                UPDATE SET TARGET.REG_VALUE = SOURCE.REG_VALUE
                            WHEN NOT MATCHED THEN
                                INSERT (REG_CHAPTER, REG_KEY, REG_VALUE)
                                VALUES (SOURCE.REG_CHAPTER, SOURCE.REG_KEY, SOURCE.REG_VALUE);
                            ";

            // These names must match the @ placeholders in the query text, so the values are bound
            // rather than spliced into the SQL.
            var parameters = new System.Collections.Generic.Dictionary<string, object>
            {
                { "@Chapter", chapter },
                { "@Key", key },
                { "@Value", value }
            };
            try
            {
                // Both usings end with the try block, disposing the command first and then the
                // scope, whether or not execution throws.
                using var connectionScope = m_ConnectionScopeProvider.CreateConnectionScope();
                using var dbCommand = connectionScope.Connection.CreateCommand(sqlQuery, parameters);
                dbCommand.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                // Only the message is carried over; the original exception and its stack trace are
                // not attached.
                throw new SysRegistryException(ex.Message);
            }
        }

        /// <summary>
        /// Get the value for the provided key inside the given program.
        /// </summary>
        /// <returns>Value from registry, if no match is found returns empty string</returns>
        public string Get(string chapter, string key)
        {
            // If several rows share the chapter and key, ExecuteScalar uses the first column of
            // the first row returned.
            string sqlQuery =
            @"
                            SELECT 
                                REG_VALUE 
                            FROM 
                                SYS_REGISTRY 
                            WHERE 
                                REG_CHAPTER = @Chapter 
                                AND REG_KEY = @Key
                            ";

            var parameters = new System.Collections.Generic.Dictionary<string, object>
            {
                { "@Chapter", chapter },
                { "@Key", key }
            };
            try
            {
                using var connectionScope = m_ConnectionScopeProvider.CreateConnectionScope();
                using var dbCommand = connectionScope.Connection.CreateCommand(sqlQuery, parameters);
                var value = dbCommand.ExecuteScalar();
                // With no matching row, ExecuteScalar returns null, giving string.Empty. A NULL
                // column arrives as DBNull, whose ToString is also empty, so callers cannot tell a
                // missing key from an empty value.
                return value?.ToString() ?? string.Empty;
            }
            catch (System.Exception ex)
            {
                throw new SysRegistryException(ex.Message);
            }
        }

        /// <summary>
        /// Delete the provided key inside the given program.
        /// </summary>
        public void Delete(string chapter, string key)
        {
            // Removes every row with this chapter and key; finding no match is not an error.
            string sqlQuery =
            @"
                            DELETE
                                SYS_REGISTRY 
                            WHERE 
                                REG_CHAPTER = @Chapter 
                                AND REG_KEY = @Key
                            ";

            var parameters = new System.Collections.Generic.Dictionary<string, object>
            {
                { "@Chapter", chapter },
                { "@Key", key }
            };
            try
            {
                using var connectionScope = m_ConnectionScopeProvider.CreateConnectionScope();
                using var dbCommand = connectionScope.Connection.CreateCommand(sqlQuery, parameters);
                dbCommand.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                throw new SysRegistryException(ex.Message);
            }
        }
    }
}
