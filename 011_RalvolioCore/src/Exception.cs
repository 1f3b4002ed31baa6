/*
 * Project exception that only forwards a message and an optional inner exception to
 * System.Exception.
 */
using System;

namespace Ralvolio.Core
{
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
