/*
 * Reads web configuration and user data from META_WEB_SETTINGS and META_WEB_USER, opening a fresh
 * connection scope for each call. GetServerSetting prefers a setting bound to one live folder and
 * falls back to the all-users value. GetMicrosoftPrincipalName looks up a user's principal name
 * and requires it to be non-blank. Database failures are rethrown as WebSettingsException.
 */
using System;

namespace Ralvolio.Core.DataAccess
{
    public class WebSettings
    {
        private readonly IConnectionScopeProvider m_ConnectionScopeProvider;

        public WebSettings(IConnectionScopeProvider connectionScopeProvider)
        {
            // The provider is stored without a null check, so a null here only fails at the first
            // query.
            m_ConnectionScopeProvider = connectionScopeProvider;
        }

        public string GetServerSetting(string key, string ralvolioLiveFolder)
        {
            // COALESCE yields the folder-specific value when that row exists and is non-NULL, and
            // otherwise the generic '__ALLUSERS__' value. If neither exists, the single result
            // column is NULL.
            string sqlQuery = @"
                            SELECT COALESCE
                                ((
                                    SELECT 
                                        TOP 1 SETTING_VALUE 
                                    FROM 
                                        META_WEB_SETTINGS 
                                    WHERE 
                                        SETTING_KEY = @Key 
                                        AND USER_FILTER = @UserFilter),
                                (
                                    SELECT 
                                        TOP 1 SETTING_VALUE 
                                    FROM 
                                        META_WEB_SETTINGS 
                                    WHERE 
                                        SETTING_KEY = @Key 
                                        AND USER_FILTER = '__ALLUSERS__'
                                )) as SETTING_VALUE
                            ";

            var parameters = new System.Collections.Generic.Dictionary<string, object>
            {
                { "@Key", key },
                { "@UserFilter", "__ALLUSERS__" + "@" + ralvolioLiveFolder }
            };
            try
            {
                using var connectionScope = m_ConnectionScopeProvider.CreateConnectionScope();
                using var dbCommand = connectionScope.Connection.CreateCommand(sqlQuery, parameters);
                var value = dbCommand.ExecuteScalar();
                // The SELECT has no FROM, so it always returns one row. A missing setting
                // therefore arrives as DBNull, and ToString turns that into an empty string rather
                // than null.
                return value?.ToString();
            }
            catch (System.Exception ex)
            {
                // Unlike the other wrappers in this class, this one keeps the original exception
                // as the inner exception.
                throw new WebSettingsException(ex.Message, ex);
            }
        }

        public string GetMicrosoftPrincipalName(string userName)
        {
            string sqlQuery =
            @"    SELECT
        MICROSOFT_PRINCIPAL_NAME
    FROM
        META_WEB_USER
    WHERE
        USR_NAME = @UserName";

            var parameters = new System.Collections.Generic.Dictionary<string, object>
            {
                { "@UserName", userName }
            };
            string result = string.Empty;
            // The scope and command are created outside the try, so failures while opening them
            // are not wrapped in WebSettingsException.
            using var connectionScope = m_ConnectionScopeProvider.CreateConnectionScope();
            using var dbCommand = connectionScope.Connection.CreateCommand(sqlQuery, parameters);
            try
            {
                using var dbDataReader = dbCommand.ExecuteReader();
                if (dbDataReader.Read())
                {
                    // Only the first matching row's value is read; any further rows are ignored.
                    result = dbDataReader.GetStringSafe(0);
                }
            }
            catch (System.Exception ex)
            {
                throw new WebSettingsException(ex.Message);
            }
            // This check covers both an unknown user and a blank stored name, so the method either
            // returns a non-blank string or throws.
            if (string.IsNullOrWhiteSpace(result))
            {
                throw new WebSettingsException(
                    $"The user '{userName}' has no defined Microsoft principal name.");
            }
            return result;
        }
    }
}
