/*
 * A DataAccess exception that only passes a message and an optional inner exception to its base.
 */
using System;

namespace Ralvolio.Core.DataAccess;

public class ReaderException : Exception
{
    public ReaderException(string message) : base(message)
    {
    }

    public ReaderException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
}
