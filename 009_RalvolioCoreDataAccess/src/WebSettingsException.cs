/*
 * Exception type of its own that only passes a message and an optional inner exception to the
 * namespace base.
 */
using System;

namespace Ralvolio.Core.DataAccess;

public class WebSettingsException : Exception
{
    public WebSettingsException(string message) : base(message)
    {
    }

    public WebSettingsException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
}
