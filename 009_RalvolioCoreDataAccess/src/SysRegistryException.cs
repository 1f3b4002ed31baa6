/*
 * Separate exception type that only hands a message and an optional inner exception to the
 * namespace base.
 */
using System;

namespace Ralvolio.Core.DataAccess;

public class SysRegistryException : Exception
{
    public SysRegistryException(string message) : base(message)
    {
    }

    public SysRegistryException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
}
