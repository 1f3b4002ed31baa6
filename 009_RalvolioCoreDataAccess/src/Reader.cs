using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System;

namespace Ralvolio.Core.DataAccess
{
    /// <summary>
    /// A data reader which works orientated on the the Ralvolio.API.
    /// </summary>
    public class Reader : Disposable
    {    
        /// <summary>
        /// The reader owns this scope and disposes it together with the command and data reader in
        /// DoDispose.
        /// </summary>
        private readonly IConnectionScope m_ConnectionScope;
        private DbCommand m_Command;
        private DbDataReader m_DataReader;
        /// <summary>
        /// Set once Read reports no more rows or throws; afterwards MoveNext does nothing and the
        /// field getters return their empty defaults, until the next Execute clears it.
        /// </summary>
        private bool m_ReaderIsEOF;

        /// <summary>
        /// Initializes a new instance of the <see cref="Reader"/> class.
        /// </summary>
        /// <param name="connectionScopeProvider">The connection scope.</param>
        /// <param name="canReadUncommitted">Wether uncommitted modifications are visibly.</param>
        public Reader(IConnectionScopeProvider connectionScopeProvider, bool canReadUncommitted = false)
        {
            m_ConnectionScope = connectionScopeProvider.CreateConnectionScope(canReadUncommitted);
        }

        private void DoExecute(string query, Dictionary<string, object> parameters)
        {
            // A second Execute on the same Reader replaces the previous command and data reader,
            // disposing them first so they are not left open on the shared connection.
            m_Command?.Dispose();
            m_Command = m_ConnectionScope.Connection.CreateCommand(query);

            // Each dictionary key is used verbatim as the parameter name, so it must match the
            // placeholder spelling in the query text.
            foreach (var paramKV in parameters)
            {
                var param = m_Command.CreateParameter();
                param.ParameterName = paramKV.Key;
                param.Value = paramKV.Value;
                m_Command.Parameters.Add(param);
            }

            m_DataReader?.Dispose();
            m_DataReader = m_Command.ExecuteReader();
            m_ReaderIsEOF = false;
        }

        #region Public Methods

        /// <summary>
        /// Executes a query without parameters.
        /// </summary>
        /// <param name="query">The query to execute.</param>
        public void Execute(string query)
        {
            // Unlike the overload with parameters, this one also advances to the first row, so
            // fields can be read immediately after it returns.
            Execute(query, new Dictionary<string, object>());
            try
            {
                MoveNext();
            }
            catch (ReaderException)
            {
                // A failed first read releases the connection scope before rethrowing; the Reader
                // cannot be used after this.
                DoDispose();
                throw;
            }
        }

        /// <summary>
        /// Executes a query with parameters.
        /// </summary>
        /// <param name="query">The query to execute.</param>
        /// <param name="parameters">The parameters for the query.</param>
        public void Execute(string query, Dictionary<string, object> parameters)
        {
            try
            {
                DoExecute(query, parameters);
            }
            catch (System.Exception ex)
            {
                // Any failure while building or running the command disposes the whole Reader,
                // including its connection scope, and is rethrown as ReaderException with the
                // original as inner exception.
                DoDispose();
                throw new ReaderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Determines whether the reader has moved beyond the last entry.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the reader has moved beyond the last entry; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEOF()
        {
            // Also true when the data reader was closed, so a reader disposed after a failure
            // counts as past the end. Throws if no query has been executed, because m_DataReader
            // is still null.
            return m_ReaderIsEOF || m_DataReader.IsClosed;
        }

        /// <summary>
        /// Gets the number of fields.
        /// </summary>
        public int GetFieldCount()
        {
            return m_DataReader.FieldCount;
        }

        /// <summary>
        /// Gets the value of the specified field. Even if the field is NULL, a value will be returned
        /// (the value will be empty as described in the ralvolio api-interface)
        /// </summary>
        /// <param name="fieldIndex">Index of the field.</param>
        public string ReadField(int fieldIndex)
        {
            // A NULL value, an invalid index and a position past the end all come back as an empty
            // string, so an empty result cannot tell these cases apart.
            if (IsEOF())
            {
                return "";
            }

            try
            {
                var value = m_DataReader[fieldIndex];
                // The formatting of the raw value, including DBNull, is left to the connection's
                // entry formatter.
                return m_ConnectionScope.Connection.FormatDbEntry(value);
            }
            catch (System.Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Gets the data type of the specified field.
        /// </summary>
        /// <param name="fieldIndex">Index of the field.</param>
        public string GetFieldType(int fieldIndex)
        {
            // Unlike ReadField, this does not check IsEOF, so types can still be queried after the
            // last row.
            if (fieldIndex >= m_DataReader.FieldCount || fieldIndex < 0)
            {
                return "";
            }
            
            return m_DataReader.GetDataTypeName(fieldIndex);
        }

        /// <summary>
        /// Gets the maximum length of the field.
        /// </summary>
        /// <param name="fieldIndex">Index of the field.</param>
        public int GetMaxFieldLength(int fieldIndex)
        {
            // Both methods return the ColumnSize entry of the schema table.
            return GetPrecision(fieldIndex);
        }

        /// <summary>
        /// Gets the index by field name.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        public int GetFieldIndex(string fieldName)
        {
            if (IsEOF())
            {
                return -1;
            }

            try
            {
                return m_DataReader.GetOrdinal(fieldName);
            }
            catch (System.Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Gets the field as BLOB.
        /// </summary>
        /// <param name="fieldIndex">Index of the field.</param>
        public byte[] GetFieldAsBlob(int fieldIndex)
        {
            if (IsEOF() || fieldIndex >= m_DataReader.FieldCount || fieldIndex < 0)
            {
                return null;
            }

            // Values that are not byte arrays, including DBNull, yield null rather than throwing.
            return m_DataReader[fieldIndex] as byte[];
        }

        /// <summary>
        /// Saves the field to a file.
        /// </summary>
        /// <param name="fieldIndex">Index of the field.</param>
        /// <param name="fileName">The target file.</param>
        public bool SaveFieldToFile(int fieldIndex, string fileName)
        {
            var bytes = GetFieldAsBlob(fieldIndex);

            // Null covers NULL fields, non-binary values, an invalid index and a position past the
            // end; in every such case no file is written.
            if (bytes == null)
            {
                return false;
            }

            return BlobSaver.Save(bytes, fileName);
        }

        /// <summary>
        /// Gets the name of the field.
        /// </summary>
        /// <param name="fieldIndex">Index of the field.</param>
        public string GetFieldName(int fieldIndex)
        {
            // Column names come from result metadata, so they stay available after the last row.
            if (fieldIndex >= m_DataReader.FieldCount || fieldIndex < 0)
            {
                return "";
            }

            return m_DataReader.GetName(fieldIndex);
        }

        /// <summary>
        /// Gets the field as time stamp.
        /// </summary>
        /// <param name="fieldIndex">Index of the field.</param>
        public string GetFieldAsTimeStamp(int fieldIndex)
        {
            if (IsEOF() || fieldIndex >= m_DataReader.FieldCount || fieldIndex < 0)
            {
                return "";
            }

            var value = m_DataReader[fieldIndex];

            if (value is DateTime dateTime)
            {
                // Only the time of day is returned, in 24-hour form; for example, 2:05:09 PM
                // becomes "14:05:09" and the date part is dropped.
                return dateTime.ToString("HH:mm:ss");
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Moves the reader to the following entry.
        /// </summary>
        public void MoveNext()
        {
            if (IsEOF())
            {
                return;
            }
            try
            {
                // The first call places the reader on the first row; Execute(string) makes this
                // call itself, while the parameterized overload leaves it to the caller.
                if (!m_DataReader.Read())
                {
                    m_ReaderIsEOF = true;
                }
            }
            catch (System.Exception ex)
            {
                // A failed read is treated as the end of data so later calls do not read again,
                // and the error is still raised to the caller.
                m_ReaderIsEOF = true;
                throw new ReaderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets the precision of the field.
        /// </summary>
        /// <param name="fieldIndex">Index of the field.</param>
        public int GetPrecision(int fieldIndex)
        {
            // The index is not range-checked here, so an invalid index raises an exception from
            // the schema row lookup instead of returning a default.
            return (int)m_DataReader.GetSchemaTable().Rows[fieldIndex]["ColumnSize"];
        }

        /// <summary>
        /// Determines whether the specified field is NULL.
        /// </summary>
        /// <param name="fieldIndex">Index of the field.</param>
        /// <returns>
        ///   <c>true</c> if specified field is NULL; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFieldNull(int fieldIndex)
        {
            if (IsEOF() || fieldIndex >= m_DataReader.FieldCount || fieldIndex < 0)
            {
                // Out-of-range indices and positions past the end report false, meaning "not
                // NULL", rather than throwing.
                return false;
            }

            return m_DataReader.IsDBNull(fieldIndex);
        }

        /// <summary>
        /// Determines whether the specified field is auto increment entry.
        /// </summary>
        /// <param name="fieldIndex">Index of the field.</param>
        /// <returns>
        ///   <c>true</c> if specified field is auto increment entry; otherwise, <c>false</c>.
        /// </returns>
        public bool IsAutoIncrement(int fieldIndex)
        {
            // Same unchecked schema lookup as GetPrecision; a DBNull in IsAutoIncrement makes the
            // cast throw.
            return (bool)m_DataReader.GetSchemaTable().Rows[fieldIndex]["IsAutoIncrement"];
        }

        /// <summary>
        /// Gets an enumerator that can be used to iterate over the read records.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_DataReader.GetEnumerator();
        }

        #endregion Public Methods

        /// <summary>
        /// Disposes in order data reader, command, then connection scope, so nothing is left using
        /// the connection when it is released.
        /// </summary>
        protected override void DoDispose()
        {
            m_DataReader?.Dispose();
            m_Command?.Dispose();
            m_ConnectionScope?.Dispose();
        }
    }
}
