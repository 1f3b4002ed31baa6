/*
 * Raised for invalid or missing table and column metadata.
 */
using System;

namespace Ralvolio.Core.DataAccess;

public class MetaInfoException : Exception
{
    public MetaInfoException(string message) : base(message)
    {
    }

    public MetaInfoException(string message, System.Exception e) : base(message, e)
    {
    }
}
