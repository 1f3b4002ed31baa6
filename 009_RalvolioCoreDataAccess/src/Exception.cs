/*
 * Base for this namespace's exceptions; its name hides System.Exception, so catch clauses here
 * spell System.Exception out.
 */
using System;

namespace Ralvolio.Core.DataAccess;

public class Exception : Core.Exception
{
    public Exception(string message) : base(message)
    {
    }

    public Exception(string message, System.Exception innerException) : base(message, innerException)
    {
    }
}
