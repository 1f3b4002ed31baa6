/*
 * Base exception for this client's errors, carrying only a message.
 */
using System.Diagnostics.CodeAnalysis;
using Ralvolio.Core;

namespace Ralvolio.Client
{
    public class ServiceException : Exception
    {
        public ServiceException(string exceptionMessage)
            : base(exceptionMessage)
        {
        }
    }
}
