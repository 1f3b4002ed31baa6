/*
 * Exception whose message is the error message and the raw response body, joined by CRLF.
 */
using System.Diagnostics.CodeAnalysis;

namespace Ralvolio.Client
{
    public class ResponseException : ServiceException
    {
        public ResponseException(string exceptionMessage, string rawResponseBody)
            : base(exceptionMessage + "\r\n" + rawResponseBody)
        {
        }
    }
}
