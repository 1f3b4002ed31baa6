/*
 * Distinct exception type that only forwards a message and an optional inner exception to the
 * namespace base.
 */
using System;

namespace Ralvolio.Core.DataAccess;

public class SqlConnectionException : Exception
{
    public SqlConnectionException(string message) : base(message)
    {
    }

    public SqlConnectionException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
}
