using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Ralvolio.Core.DataAccess
{
    /// <summary>
    /// Wrapping the data provider's connection.
    /// </summary>
    public class SqlConnection : Disposable
    {
        private readonly IDbFactory m_DbFactory;
        private readonly IDbEntryFormatter m_EntryFormatter;
        private readonly DbConnection m_Connection;
        /// <summary>
        /// Non-null exactly while a transaction started by BeginTransaction is open; commands
        /// created in that time are enlisted in it.
        /// </summary>
        public DbTransaction Transaction { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlConnection"/> class.
        /// </summary>
        /// <param name="dbConnection">The DbConnection instance.</param>
        /// <param name="dbFactory">The database factory.</param>
        /// <param name="dbEntryFormatter">The database entry formatter.</param>
        public SqlConnection(DbConnection dbConnection, IDbFactory dbFactory, IDbEntryFormatter dbEntryFormatter)
        {
            m_DbFactory = dbFactory;
            m_EntryFormatter = dbEntryFormatter;

            m_Connection = dbConnection;

            try
            {
                // The connection is opened in the constructor, so a SqlConnection that constructs
                // without error has been opened once; open failures surface as
                // SqlConnectionException.
                m_Connection.Open();
            }
            catch (System.Exception ex)
            {
                throw new SqlConnectionException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Abstract the read value of the database-system specific missing NULL-support.
        /// </summary>
        /// <param name="entry">The entry</param>
        public string FormatDbEntry(object entry)
        {
            // Without a formatter a value is written in invariant culture; NULL formats as an empty
            // string.
            if (m_EntryFormatter != null)
            {
                return m_EntryFormatter.ToRalvolioFormat(entry);
            }
            return Convert.ToString(entry, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Begins a data-storage transaction.
        /// </summary>
        public void BeginTransaction()
        {
            // Only one transaction per connection is allowed; nested calls are rejected rather
            // than nested.
            if (Transaction != null)
            {
                throw new SqlConnectionException("There is already a running transaction on this connection.");
            }

            EnsureOpenConnection();
            try
            {
                Transaction = m_Connection.BeginTransaction();
            }
            catch (System.Exception ex)
            {
                throw new SqlConnectionException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Commits a data-storage transaction.
        /// </summary>
        public void CommitTransaction()
        {
            if (Transaction == null)
            {
                throw new SqlConnectionException("The transaction cannot be committed as there is no open transaction.");
            }

            try
            {
                Transaction.Commit();
                // Transaction is cleared only after a successful commit; if Commit throws, the
                // property still holds the transaction, so a rollback can still be attempted.
                Transaction.Dispose();
                Transaction = null;
            }
            catch (System.Exception ex)
            {
                throw new SqlConnectionException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Rolls back a transaction from a pending state.
        /// </summary>
        public void RollbackTransaction()
        {
            if (Transaction == null)
            {
                throw new SqlConnectionException("The transaction cannot be rollbacked as there is no open transaction.");
            }

            try
            {
                Transaction.Rollback();
                Transaction.Dispose();
                Transaction = null;
            }
            catch (System.Exception ex)
            {
                throw new SqlConnectionException(ex.Message, ex);
            }
        }

        /// <summary>
        /// In ADO.NET the reopening of a closed connection
        /// will never fail while it does not until a query
        /// gets executed for example due race-conditions by
        /// parallel access by multiple threads.
        /// </summary>
        public void ReopenConnection()
        {
            // Can not change the running transaction
            if (Transaction != null)
            {
                // Closing the connection would end the running transaction, so a reopen is skipped
                // while one is active, even if the connection is not open.
                return;
            }

            try
            {
                m_Connection.Close();
                m_Connection.Open();
            }
            catch (System.Exception ex)
            {
                throw new SqlConnectionException(ex.Message, ex);
            }
        }

        /// <summary>
        /// False once the provider closed or broke the connection, e.g. after a failure to reach
        /// the database.
        /// </summary>
        internal bool IsOpen => m_Connection.State == ConnectionState.Open;

        private void EnsureOpenConnection()
        {
            // Any state other than Open, such as Closed or Broken, leads to a close and reopen.
            if (m_Connection.State != ConnectionState.Open)
                ReopenConnection();
        }

        /// <summary>
        /// Creates a new instance of the DbCommand class.
        /// </summary>
        /// <param name="query">The query to execute.</param>
        /// <param name="parameters">The parameters for the query.</param>
        public DbCommand CreateCommand(string query, Dictionary<string, object> parameters = null)
        {
            EnsureOpenConnection();

            var command = m_DbFactory.CreateCommand(m_Connection, query, parameters);

            // Commands must join the open transaction explicitly; ADO.NET providers generally
            // reject commands on a connection with a pending transaction otherwise.
            if (Transaction != null)
            {
                command.Transaction = Transaction;
            }

            return command;
        }

        /// <summary>
        /// Initializes a new instance of the DbDataAdapter class.
        /// </summary>
        /// <param name="query">A query.</param>
        public DbDataAdapter CreateDataAdapter(string query)
        {
            EnsureOpenConnection();
            return m_DbFactory.CreateDataAdapter(m_Connection, query);
        }

        /// <summary>
        /// Gets the version of the current database.
        /// </summary>
        public string GetServerVersion()
        {
            EnsureOpenConnection();
            try
            {
                return m_Connection.ServerVersion;
            }
            catch (System.Exception ex)
            {
                throw new SqlConnectionException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Closes the database-connection.
        /// </summary>
        public void Close()
        {
            try
            {
                m_Connection.Close();
            }
            catch (System.Exception ex)
            {
                throw new SqlConnectionException(ex.Message, ex);
            }
        }

        protected override void DoDispose()
        {
            // A transaction still open at dispose time is disposed without a commit.
            Transaction?.Dispose();
            m_Connection?.Dispose();
        }
    }
}
