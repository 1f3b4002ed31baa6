/*
 * Adds nothing to the namespace's Exception beyond its type, so callers can catch it separately.
 */
using System;

namespace Ralvolio.Core.DataAccess;

public class RepositoryException : Exception
{
    public RepositoryException(string message) : base(message)
    {
    }

    public RepositoryException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
}
