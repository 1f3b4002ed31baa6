using System;
using System.Collections.Generic;

namespace Ralvolio.Core.DataAccess
{
    /// <summary>
    /// A repository aggregates access to the ralvolio-REPOSITORY-tables.
    /// </summary>
    public class Repository
    {
        private readonly int m_CurrentEnvironment;
        private readonly IConnectionScopeProvider m_ConnectionScopeProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="Repository"/> class.
        /// </summary>
        /// <param name="connectionScopeProvider">The sql connection scope provider.</param>
        /// <param name="currentEnvironment">The current environment id.</param>
        public Repository(IConnectionScopeProvider connectionScopeProvider, int currentEnvironment)
        {
            m_CurrentEnvironment = currentEnvironment;
            m_ConnectionScopeProvider = connectionScopeProvider ?? throw new ArgumentNullException(nameof(connectionScopeProvider));
        }

        /// <summary>
        /// Environment 0 means "use the environment given to the constructor"; for example, with
        /// currentEnvironment 5, GetEffectiveEnvironment(0) is 5 and GetEffectiveEnvironment(3) is
        /// 3.
        /// </summary>
        private int GetEffectiveEnvironment(int environment)
        {
            if (environment != 0)
                return environment;
            else
                return m_CurrentEnvironment;
        }

        #region Public Getter Methods

        /// <summary>
        /// Gets the repository value for the specified key as a string.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The section to determine.</param>
        /// <param name="key">The
        ///  key to determine.</param>
        /// <param name="userName">The user to determine.</param>
        public string GetValueAsString(int environment,
            string baseKey, string section, string key, string userName)
        {
            var effectiveEnvironment = GetEffectiveEnvironment(environment);
            // The dictionary key is "@Basekey" while the SQL text uses @BaseKey; the match depends
            // on how the database treats parameter name case.
            var dict = new Dictionary<string, object>
            {
                { "@Environment", effectiveEnvironment },
                { "@Basekey", baseKey },
                { "@Section", section },
                { "@Key", key },
                { "@Username", userName },
            };

            // Each call opens and disposes its own connection scope without uncommitted reads, so
            // repository lookups do not share state with a Reader.
            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand(@"SELECT dbo.BGERP_UD_SYS_GetRepository(@Environment, @BaseKey, @Section, @Key, @Username)", dict))
                {
                    try
                    {
                        // ToString is called on the scalar directly, so a null scalar (no result
                        // set) raises an exception here, which is wrapped as RepositoryException.
                        return command.ExecuteScalar().ToString();
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the repository value for the specified key as a integer.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The section to determine.</param>
        /// <param name="key">The key to determine.</param>
        /// <param name="userName">The user to determine.</param>
        public int GetValueAsInt(int environment,
            string baseKey, string section, string key, string userName)
        {
            var effectiveEnvironment = GetEffectiveEnvironment(environment);
            var dict = new Dictionary<string, object>
            {
                { "@Environment", effectiveEnvironment },
                { "@Basekey", baseKey },
                { "@Section", section },
                { "@Key", key },
                { "@Username", userName },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                // The conversion is left to a database function; this method only converts its
                // result to int.
                using (var command = scope.Connection.CreateCommand("SELECT dbo.BGERP_UD_SYS_GetRepositoryAsInt(@Environment, @BaseKey, @Section, @Key, @Username)", dict))
                {
                    try
                    {
                        // Convert.ToInt32 maps DBNull to an exception and null to 0, and a value
                        // outside the int range causes an overflow; both errors surface as
                        // RepositoryException.
                        return Convert.ToInt32(command.ExecuteScalar());
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the repository value for the specified key as a double.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The section to determine.</param>
        /// <param name="key">The key to determine.</param>
        /// <param name="userName">The user to determine.</param>
        public double GetValueAsDouble(int environment,
            string baseKey, string section, string key, string userName)
        {
            var effectiveEnvironment = GetEffectiveEnvironment(environment);
            var dict = new Dictionary<string, object>
            {
                { "@Environment", effectiveEnvironment },
                { "@Basekey", baseKey },
                { "@Section", section },
                { "@Key", key },
                { "@Username", userName },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand("SELECT dbo.BGERP_UD_SYS_GetRepositoryAsDouble(@Environment, @BaseKey, @Section, @Key, @Username)", dict))
                {
                    try
                    {
                        return Convert.ToDouble(command.ExecuteScalar());
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the repository value for the specified key as a bool.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The section to determine.</param>
        /// <param name="key">The key to determine.</param>
        /// <param name="userName">The user to determine.</param>
        public bool GetValueAsBool(int environment,
            string baseKey, string section, string key, string userName)
        {
            var effectiveEnvironment = GetEffectiveEnvironment(environment);
            var dict = new Dictionary<string, object>
            {
                { "@Environment", effectiveEnvironment },
                { "@Basekey", baseKey },
                { "@Section", section },
                { "@Key", key },
                { "@Username", userName },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand("SELECT dbo.BGERP_UD_SYS_GetRepositoryAsBool(@Environment, @BaseKey, @Section, @Key, @Username)", dict))
                {
                    try
                    {
                        // Any nonzero integer counts as true, for example 2 -> true and 0 ->
                        // false.
                        return Convert.ToInt32(command.ExecuteScalar()) != 0;
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the specified entry is active.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The section to determine.</param>
        /// <param name="key">The key to determine.</param>
        /// <param name="userName">The user to determine.</param>
        /// <param name="forceUserName">Whether only the entry of the given user counts, not the entry for all users.</param>
        /// <returns>
        ///   <c>true</c> if the specified entry is active; otherwise, <c>false</c>.
        /// </returns>
        public bool EntryIsActive(int environment,
            string baseKey, string section, string key, string userName, bool forceUserName)
        {
            // Without forceUserName, an entry stored for the special user '__ALL_USERS__' also
            // satisfies the check for any specific user.
            var userNameEquals = forceUserName ? "BENUTZERNAME = @Username" : @"(BENUTZERNAME = @Username OR BENUTZERNAME = '__ALL_USERS__')";

            // Only the user filter is built into the SQL text, and only from the two fixed strings
            // above; all caller values stay parameters.
            var query = @"
                            SELECT 
                                IIF(COUNT(*) > 0, 1, 0) 
                            FROM 
                                SYS_REPOSITORY 
                            WHERE 
                                ENVIRONMENT = @Environment 
                                AND BASEKEY = @Basekey 
                                AND SECTION = @Section 
                                AND SCHLUESSEL = @Key 
                                AND " + userNameEquals + @"
                                AND AKTIV = 1
                            ";

            // Environment 0 is resolved to the current environment here, the same as in the
            // getters.
            var effectiveEnvironment = GetEffectiveEnvironment(environment);
            var dict = new Dictionary<string, object>
            {
                { "@Environment", effectiveEnvironment },
                { "@Basekey", baseKey },
                { "@Section", section },
                { "@Key", key },
                { "@Username", userName },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand(query, dict))
                {
                    try
                    {
                        return Convert.ToInt32(command.ExecuteScalar()) != 0;
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the repository entry exists.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The section to determine.</param>
        /// <param name="key">The key to determine.</param>
        /// <param name="userName">The user to determine.</param>
        /// <param name="forceUserName">Whether only the entry of the given user counts, not the entry for all users.</param>
        /// <returns>
        ///   <c>true</c> if the specified entry exists; otherwise, <c>false</c>.
        /// </returns>
        public bool EntryExists(int environment,
            string baseKey, string section, string key, string userName, bool forceUserName)
        {
            var userNameEquals = forceUserName ? "BENUTZERNAME = @Username " : @"(BENUTZERNAME = @Username OR BENUTZERNAME = '__ALL_USERS__')";

            // Same query as EntryIsActive but without the AKTIV = 1 filter, so inactive entries
            // also count as existing.
            var query = @"
                            SELECT 
                                IIF(COUNT(*) > 0, 1, 0) 
                            FROM 
                                SYS_REPOSITORY 
                            WHERE 
                                ENVIRONMENT = @Environment 
                                AND BASEKEY = @Basekey 
                                AND SECTION = @Section 
                                AND SCHLUESSEL = @Key 
                                AND " + userNameEquals + @"
                            ";

            var effectiveEnvironment = GetEffectiveEnvironment(environment);
            var dict = new Dictionary<string, object>
            {
                { "@Environment", effectiveEnvironment },
                { "@Basekey", baseKey },
                { "@Section", section },
                { "@Key", key },
                { "@Username", userName },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand(query, dict))
                {
                    try
                    {
                        return Convert.ToInt32(command.ExecuteScalar()) != 0;
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }
        #endregion Public Getter Methods

        #region Public Setter Methods

        /// <summary>
        /// Sets the repository value from a string.
        /// </summary>
        /// <param name="environment">The environment Id</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The sectio to determine.</param>
        /// <param name="key">The key to determine.</param>
        /// <param name="userName">The user to determine.</param>
        /// <param name="keyValue">The value to set.</param>
        public void SetValueFromString(int environment,
            string baseKey, string section, string key, string userName, string keyValue)
        {
            // The setters pass the environment as given, so 0 is not replaced by the current
            // environment as it is in the getters.
            var dict = new Dictionary<string, object>
            {
                { "@Environment", environment },
                { "@Basekey", baseKey },
                { "@Section", section },
                { "@Key", key },
                { "@Username", userName },
                { "@KeyValue", keyValue },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand(@"EXEC dbo.BGERP_SP_SYS_SetRepositoryFromString @Environment, @BaseKey, @Section, @Key, @Username, @KeyValue", dict))
                {
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the repository value from an integer.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The section to determine.</param>
        /// <param name="key">The key to determine.</param>
        /// <param name="userName">The user to determine.</param>
        /// <param name="keyValue">The value to set.</param>
        public void SetValueFromInt(int environment, string baseKey, string section, string key, string userName, int keyValue)
        {
            var dict = new Dictionary<string, object>
            {
                { "@Environment", environment },
                { "@Basekey", baseKey },
                { "@Section", section },
                { "@Key", key },
                { "@Username", userName },
                { "@KeyValue", keyValue },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                // The int value is handed to a procedure named for long values; any widening is
                // done by the database.
                using (var command = scope.Connection.CreateCommand(@"EXEC dbo.BGERP_SP_SYS_SetRepositoryFromLong @Environment, @BaseKey, @Section, @Key, @Username, @KeyValue", dict))
                {
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the repository value from a double.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The section to determine.</param>
        /// <param name="key">The key to determine.</param>
        /// <param name="userName">The user to determine.</param>
        /// <param name="keyValue">The value to set.</param>
        public void SetValueFromDouble(int environment, string baseKey, string section, string key, string userName, double keyValue)
        {
            var dict = new Dictionary<string, object>
            {
                { "@Environment", environment },
                { "@Basekey", baseKey },
                { "@Section", section },
                { "@Key", key },
                { "@Username", userName },
                { "@KeyValue", keyValue },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand(@"EXEC dbo.BGERP_SP_SYS_SetRepositoryFromDouble @Environment, @BaseKey, @Section, @Key, @Username, @KeyValue", dict))
                {
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the repository value from a bool.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The section to determine.</param>
        /// <param name="key">The key to determine.</param>
        /// <param name="userName">The user to determine.</param>
        /// <param name="keyValue">The value to set.</param>
        public void SetValueFromBool(int environment, string baseKey, string section, string key, string userName, bool keyValue)
        {
            // The bool is written into the SQL text as the literal '1' or '0' instead of being
            // passed as a parameter, so the dictionary has no @KeyValue entry.
            var dict = new Dictionary<string, object>
            {
                { "@Environment", environment },
                { "@Basekey", baseKey },
                { "@Section", section },
                { "@Key", key },
                { "@Username", userName },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand($@"EXEC dbo.BGERP_SP_SYS_SetRepositoryFromBool @Environment, @BaseKey, @Section, @Key, @Username, '{(keyValue ? 1 : 0)}'", dict))
                {
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }
        
        #endregion Public Setter Methods

        #region Public Delete Methods

        /// <summary>
        /// Deletes the specified environment.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        public void DeleteEnvironment(int environment)
        {
            // Removes every row of the environment for all base keys, sections, keys and users;
            // the environment is taken as given, and 0 is not replaced.
            var query = @"
                            DELETE FROM 
                                SYS_REPOSITORY 
                            WHERE 
                                ENVIRONMENT = @Environment
                            ";

            var dict = new Dictionary<string, object>
            {
                { "@Environment", environment },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand(query, dict))
                {
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the specified base key.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        public void DeleteBaseKey(int environment,
            string baseKey)
        {
            var query = @"
                            DELETE FROM 
                                SYS_REPOSITORY 
                            WHERE 
                                ENVIRONMENT = @Environment
                                AND BASEKEY = @Basekey
                            ";

            var dict = new Dictionary<string, object>
            {
                { "@Environment", environment },
                { "@Basekey", baseKey },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand(query, dict))
                {
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the specified section.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The section to determine.</param>
        public void DeleteSection(int environment,
            string baseKey, string section)
        {
            var query = @"
                            DELETE FROM 
                                SYS_REPOSITORY 
                            WHERE 
                                ENVIRONMENT = @Environment
                                AND BASEKEY = @Basekey
                                AND SECTION = @Section
                            ";

            var dict = new Dictionary<string, object>
            {
                { "@Environment", environment },
                { "@Basekey", baseKey },
                { "@Section", section },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand(query, dict))
                {
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the specified key in all sessions.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The section to determine.</param>
        /// <param name="key">The key to determine.</param>
        public void DeleteKey(int environment,
            string baseKey, string section, string key)
        {
            // No user filter, so the key is removed for every user, including '__ALL_USERS__'.
            var query = @"
                            DELETE FROM 
                                SYS_REPOSITORY 
                            WHERE 
                                ENVIRONMENT = @Environment
                                AND BASEKEY = @Basekey
                                AND SECTION = @Section
                                AND SCHLUESSEL = @Key
                            ";

            var dict = new Dictionary<string, object>
            {
                { "@Environment", environment },
                { "@Basekey", baseKey },
                { "@Section", section },
                { "@Key", key },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand(query, dict))
                {
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the specified key in one session.
        /// </summary>
        /// <param name="environment">The environment Id.</param>
        /// <param name="baseKey">The base key to determine.</param>
        /// <param name="section">The section to determine.</param>
        /// <param name="key">The key to determine.</param>
        /// <param name="userName">The user to determine.</param>
        public void DeleteEntry(int environment,
            string baseKey, string section, string key, string userName)
        {
            // Only the row of this exact user name is removed; a '__ALL_USERS__' entry for the
            // same key is left in place.
            var query = @"
                            DELETE FROM 
                                SYS_REPOSITORY 
                            WHERE 
                                ENVIRONMENT = @Environment
                                AND BASEKEY = @Basekey
                                AND SECTION = @Section
                                AND SCHLUESSEL = @Key
                                AND BENUTZERNAME = @Username
                            ";

            var dict = new Dictionary<string, object>
            {
                { "@Environment", environment },
                { "@Basekey", baseKey },
                { "@Section", section },
                { "@Key", key },
                { "@Username", userName },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            {
                using (var command = scope.Connection.CreateCommand(query, dict))
                {
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (System.Exception ex)
                    {
                        throw new RepositoryException(ex.Message, ex);
                    }
                }
            }
        }
        #endregion Public Delete Methods
    }
}
