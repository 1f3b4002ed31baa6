/*
 * Exception type with no behaviour of its own, forwarding a message and an optional inner
 * exception to the namespace base.
 */
using System;

namespace Ralvolio.Core.DataAccess;

public class SysParamSerializerException : Exception
{
    public SysParamSerializerException(string message) : base(message)
    {
    }

    public SysParamSerializerException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
}
