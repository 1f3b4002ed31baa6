/*
 * Reads and writes rows of the SYS_PARAM table, turning each row into an immutable SysParam value.
 * GetAllSysParams loads the whole table into a two-level dictionary keyed first by part and then
 * by name. GetSysParam fetches one row by part and name, and SaveSysParam inserts or updates one
 * entry with a single MERGE. Each method gets its own connection scope and command from the
 * injected provider and disposes both before returning, so no connection state is shared between
 * calls. Database failures are rethrown as SysParamSerializerException carrying only the original
 * message.
 */
using System;
using System.Collections.Generic;

namespace Ralvolio.Core.DataAccess
{
    /// <summary>
    /// Corresponds to the database SYS_PARAM table and DeclareSysParameter API method.
    /// </summary>
    public readonly struct SysParam
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SysParam"/> struct.
        /// </summary>
        /// <param name="part">The param part.</param>
        /// <param name="name">The param name.</param>
        /// <param name="description">The param description.</param>
        /// <param name="defaultValue">The param default value.</param>
        /// <param name="overrideValue">The param override value.</param>
        public SysParam(string part, string name, string description, string defaultValue, string overrideValue)
        {
            // Values are kept exactly as given; no trimming or null-to-empty conversion happens
            // here, so a blank string is only turned into NULL later, in SaveSysParam.
            ParamPart = part;
            ParamName = name;
            ParamDescription = description;
            ParamDefaultValue = defaultValue;
            ParamOverrideValue = overrideValue;
        }

        /// <summary>
        /// Gets the param group.
        /// </summary>
        public string ParamPart { get; }

        /// <summary>
        /// Gets the param name.
        /// </summary>
        public string ParamName { get; }

        /// <summary>
        /// Gets the param description.
        /// </summary>
        public string ParamDescription { get; }

        /// <summary>
        /// Gets the param default value.
        /// </summary>
        public string ParamDefaultValue { get; }

        /// <summary>
        /// Gets the param override value.
        /// </summary>
        public string ParamOverrideValue { get; }
    }

    /// <summary>
    /// Create object, which represents borms SYS_PARAM table entries. 
    /// </summary>
    public class SysParamSerializer
    {
        /// <summary>
        /// Only the provider is held. Every public method asks it for a new connection scope,
        /// passing false as the single argument.
        /// </summary>
        private readonly IConnectionScopeProvider m_ConnectionScopeProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="SysParamSerializer"/> class.
        /// </summary>
        /// <param name="sqlConnectionScopeProvider">The DB connection provider.</param>
        public SysParamSerializer(IConnectionScopeProvider sqlConnectionScopeProvider)
        {
            // A null provider is rejected here, so the failure shows at construction rather than
            // on the first query.
            m_ConnectionScopeProvider = sqlConnectionScopeProvider ?? throw new ArgumentNullException(nameof(sqlConnectionScopeProvider));
        }

        /// <summary>
        /// Gets all SYS_PARAM entries.
        /// </summary>
        public Dictionary<string, Dictionary<string, SysParam>> GetAllSysParams()
        {
            // The outer key is PARAM_PART and the inner key is PARAM_NAME. For example, rows (A,
            // X) and (A, Y) give one outer entry "A" holding two inner entries.
            var result = new Dictionary<string, Dictionary<string, SysParam>>();

            var query = @"
                            SELECT
                                PARAM_PART,
                                PARAM_NAME,
                                PARAM_DESC,
                                PARAM_DEFAULT,
                                PARAM_VALUE
                            FROM
                                SYS_PARAM
                            ";

            // The scope and command are created outside the try block, so errors from opening them
            // propagate unwrapped instead of as SysParamSerializerException.
            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            using (var command = scope.Connection.CreateCommand(query))
            {
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // These indexes must follow the column order of the SELECT above;
                            // reordering the query without updating them shifts every field.
                            const int paramPartIndex = 0;
                            const int paramNameIndex = 1;
                            const int paramDescriptionIndex = 2;
                            const int paramDefaultValueIndex = 3;
                            const int paramOverrideValueIndex = 4;
                            
                            var paramPart = reader.GetStringSafe(paramPartIndex);
                            var paramName = reader.GetStringSafe(paramNameIndex);

                            // The inner dictionary for a part is created the first time that part
                            // appears in the result set.
                            if (!result.ContainsKey(paramPart))
                            {
                                result.Add(paramPart, new Dictionary<string, SysParam>());
                            }

                            var param = new SysParam(
                                    paramPart,
                                    paramName,
                                    reader.GetStringSafe(paramDescriptionIndex),
                                    reader.GetStringSafe(paramDefaultValueIndex),
                                    reader.GetStringSafe(paramOverrideValueIndex));

                            // Dictionary.Add throws on a duplicate name within the same part. The
                            // catch below turns that into SysParamSerializerException, and the
                            // partly filled result is discarded rather than returned.
                            result[paramPart].Add(paramName, param);
                        }
                    }

                    return result;
                }
                catch (System.Exception ex)
                {
                    // Only the message is passed on; the original exception and its stack trace
                    // are not attached.
                    throw new SysParamSerializerException(ex.Message);
                }
            }
        }

        /// <summary>
        /// Gets the SYS_PARAM entry.
        /// </summary>
        /// <param name="paramPart">The param part.</param>
        /// <param name="paramName">The param name.</param>
        public SysParam? GetSysParam(string paramPart, string paramName)
        {
            var query = @"
                            SELECT
                                PARAM_DESC,
                                PARAM_DEFAULT,
                                PARAM_VALUE
                            FROM
                                SYS_PARAM
                            WHERE
                                PARAM_PART = @ParamPart
                                AND PARAM_NAME = @ParamName
                            ";

            var parameters = new Dictionary<string, object>
            {
                { "@ParamPart", paramPart },
                { "@ParamName", paramName },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            using (var command = scope.Connection.CreateCommand(query, parameters))
            {
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        // When no row matches, the method returns null instead of throwing. When
                        // several rows match, only the first one read is used.
                        if (!reader.Read())
                            return null;

                        const int paramDescriptionIndex = 0;
                        const int paramDefaultValueIndex = 1;
                        const int paramOverrideValueIndex = 2;

                        // Part and name come from the arguments rather than from the row, since
                        // the query selects only the three value columns.
                        return new SysParam(
                            paramPart,
                            paramName,
                            reader.GetStringSafe(paramDescriptionIndex),
                            reader.GetStringSafe(paramDefaultValueIndex),
                            reader.GetStringSafe(paramOverrideValueIndex));
                    }
                }
                catch (System.Exception ex)
                {
                    throw new SysParamSerializerException(ex.Message);
                }
            }
        }

        /// <summary>
        /// Saves SYS_PARAM entry.
        /// </summary>
        /// <param name="param">The entry to save.</param>
        public void SaveSysParam(SysParam param)
        {
            // When a row with the same part and name exists, all three value columns are
            // overwritten; otherwise a new row is inserted. Because the update replaces every
            // value column, saving a param with a blank override clears an existing PARAM_VALUE.
            var query = @"
                            MERGE 
                                SYS_PARAM AS SYS_PARAM 
                            USING
                                (SELECT @ParamPart, @ParamName, @Description, @DefaultValue, @ParamValue) 
                                AS PAR (PARAM_PART, PARAM_NAME, PARAM_DESC, PARAM_DEFAULT, PARAM_VALUE) 
                            ON (SYS_PARAM.PARAM_PART = PAR.PARAM_PART AND SYS_PARAM.PARAM_NAME = PAR.PARAM_NAME) 
                            WHEN MATCHED THEN 
                                UPDATE SET PARAM_DESC = PAR.PARAM_DESC, PARAM_DEFAULT = PAR.PARAM_DEFAULT, PARAM_VALUE = PAR.PARAM_VALUE 
                            WHEN NOT MATCHED THEN 
                                INSERT(PARAM_PART, PARAM_NAME, PARAM_DESC, PARAM_DEFAULT, PARAM_VALUE) 
                                VALUES(PAR.PARAM_PART, PAR.PARAM_NAME, PAR.PARAM_DESC, PAR.PARAM_DEFAULT, PAR.PARAM_VALUE);
                            ";

            // Null, empty or whitespace-only strings are sent as DBNull, so the column stores
            // NULL. For example, a description of "  " becomes NULL, while " x " is sent
            // unchanged. Part and name get no such conversion.
            object description = !string.IsNullOrWhiteSpace(param.ParamDescription) ? param.ParamDescription : DBNull.Value;
            object defaultValue = !string.IsNullOrWhiteSpace(param.ParamDefaultValue) ? param.ParamDefaultValue : DBNull.Value;
            object paramValue = !string.IsNullOrWhiteSpace(param.ParamOverrideValue) ? param.ParamOverrideValue : DBNull.Value;

            var parameters = new Dictionary<string, object>
            {
                { "@ParamPart", param.ParamPart },
                { "@ParamName", param.ParamName },
                { "@Description", description },
                { "@DefaultValue", defaultValue },
                { "@ParamValue", paramValue },
            };

            using (var scope = m_ConnectionScopeProvider.CreateConnectionScope(false))
            using (var command = scope.Connection.CreateCommand(query, parameters))
            {
                try
                {
                    // The affected-row count is ignored, so the caller cannot tell an insert from
                    // an update.
                    command.ExecuteNonQuery();
                }
                catch (System.Exception ex)
                {
                    throw new SysParamSerializerException(ex.Message);
                }
            }
        }
    }
}
