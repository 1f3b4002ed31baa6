/*
 * Defines a disposable scope exposing one SqlConnection and a provider that creates such scopes,
 * optionally allowing uncommitted reads.
 */
using System;

namespace Ralvolio.Core.DataAccess
{
    public interface IConnectionScope : IDisposable
    {
        SqlConnection Connection { get; }
    }

    public interface IConnectionScopeProvider
    {
        IConnectionScope CreateConnectionScope(bool canReadUncommitted = false);
    }
}
