/*
 * Builds an exception message from the chain of inner exceptions below a Graph ServiceException,
 * leaving out the outer exception's own message.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public class SendRequestException : ServiceException
    {
        public SendRequestException(Microsoft.Graph.ServiceException exception)
            : base(BuildExceptionMessage(exception))
        {
        }

        private static string BuildExceptionMessage(Microsoft.Graph.ServiceException serviceException)
        {
            var exceptionMessage = string.Empty;

            var exception = serviceException.InnerException;
            while (exception is not null)
            {
                // Each message is prefixed with CRLF, so inner messages A then B give
                // "\r\nA\r\nB". With no inner exception the message stays empty.
                exceptionMessage += "\r\n" + exception.Message;
                exception = exception.InnerException;
            }

            return exceptionMessage;
        }
    }
}
