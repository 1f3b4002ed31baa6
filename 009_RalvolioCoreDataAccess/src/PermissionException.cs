/*
 * Raised by Permission when a registry, user or permission query fails.
 */
using System;

namespace Ralvolio.Core.DataAccess;

public class PermissionException : Exception
{
    public PermissionException(string message) : base(message)
    {
    }

    public PermissionException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
}
