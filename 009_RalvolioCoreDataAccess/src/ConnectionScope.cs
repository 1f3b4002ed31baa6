/*
 * Wraps a SqlConnection for the life of a using block and closes and disposes it only when the
 * scope opened the connection through a factory; a scope built around an existing connection
 * leaves that connection to its caller.
 */
namespace Ralvolio.Core.DataAccess;

public class ConnectionScope : Disposable, IConnectionScope
{
    public SqlConnection Connection { get; }

    public ConnectionScope(SqlConnection connection)
    {
        Connection = connection;
        m_OwnsConnection = false;
    }

    public ConnectionScope(IDbConnectionFactory factory, bool canReadUncommitted)
    {
        // Owning connection, thus we need to handle the lifetime of this
        // connection.
        Connection = factory.CreateDbConnection(canReadUncommitted);
        m_OwnsConnection = true;
    }

    protected override void DoDispose()
    {
        if (m_OwnsConnection)
        {
            Connection?.Close();
            Connection?.Dispose();
        }
    }

    private readonly bool m_OwnsConnection;
}
