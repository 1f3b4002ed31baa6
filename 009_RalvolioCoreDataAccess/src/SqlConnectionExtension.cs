using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Ralvolio.Core.DataAccess
{
    /// <summary>
    /// Result of a single-value query: the formatted first column of the first row and the database
    /// type name of that column.
    /// </summary>
    public struct Field
    {
        public string m_Type;
        public string m_Value;

        public Field(string value, string type)
        {
            m_Type = type;
            m_Value = value;
        }
    };

    public static class SqlConnectionExtension
    {
        static Field DoExecute(this SqlConnection connection, string query, Dictionary<string, object> parameters)
        {
            using (var command = connection.CreateCommand(query, parameters))
            {
                using (var reader = command.ExecuteReader())
                {
                    // An empty result yields empty value and type rather than an error.
                    if (!reader.HasRows)
                    {
                        reader.Close();
                        return new Field("", "");
                    }

                    // Only the first row and first column are read; any further rows or columns
                    // are ignored.
                    reader.Read();

                    var type = reader.GetDataTypeName(0);
                    var value = reader[0];

                    reader.Close();

                    return new Field(connection.FormatDbEntry(value), type);
                }
            }
        }

        /// <summary>
        /// Executions the query.
        /// </summary>
        public static Field Execute(this SqlConnection connection, string query)
        {
            return Execute(connection, query, new Dictionary<string, object>());
        }
        
        public static Field Execute(this SqlConnection connection, string query, Dictionary<string, object> parameters)
        {
            try
            {
                return DoExecute(connection, query, parameters);
            }
            catch (System.Exception ex)
            {
                // The query runs once more only when the failure left the connection closed or
                // broken; on a connection that is still open the statement may already have run.
                if (connection.IsOpen)
                    throw new SqlConnectionException(ex.Message, ex);
                try
                {
                    return DoExecute(connection, query, parameters);
                }
                catch (System.Exception)
                {
                    // If the retry also fails, the error from the first attempt is reported,
                    // wrapped as SqlConnectionException; the second error is discarded.
                    throw new SqlConnectionException(ex.Message, ex);
                }
            }
        }
    }
}
