/*
 * Two ways to hand out connection scopes: the non-owning provider wraps the same connection in
 * every scope and never closes it, while the owning provider gets a new connection per scope,
 * which that scope disposes.
 */
namespace Ralvolio.Core.DataAccess;

public class NonOwningConnectionScopeProvider : IConnectionScopeProvider
{
    public NonOwningConnectionScopeProvider(SqlConnection connection)
    {
        m_Connection = connection;
    }

    /// <summary>
    /// canReadUncommitted has no effect here; the scope uses the given connection as it is.
    /// </summary>
    public IConnectionScope CreateConnectionScope(bool canReadUncommitted)
    {
        return new ConnectionScope(m_Connection);
    }

    private readonly SqlConnection m_Connection;
}

public class OwningConnectionScopeProvider : IConnectionScopeProvider
{
    public IDbConnectionFactory ConnectionFactory { get; }

    public OwningConnectionScopeProvider(IDbConnectionFactory sqlConnectionFactory)
    {
        ConnectionFactory = sqlConnectionFactory;
    }

    public IConnectionScope CreateConnectionScope(bool canReadUncommitted)
    {
        return new ConnectionScope(ConnectionFactory, canReadUncommitted);
    }
}
