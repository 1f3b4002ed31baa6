/*
 * Wraps failures of client calls. When the inner exception is an AggregateException, the message
 * lists the outer message, then each inner message on its own line; outer X with inner A and B
 * reads X, A, B.
 */
using System;
using System.Linq;

namespace Ralvolio.Client {
    public class HttpRequestException : Exception {
        public HttpRequestException(string exceptionMessage, System.Exception innerException) : base(exceptionMessage, innerException) { }

        public override string Message {
            get {
                if (!(this.InnerException is AggregateException exception)) {
                    return base.Message;
                }

                return string.Join(Environment.NewLine, exception.InnerExceptions.Select(x => x.Message).Prepend(base.Message));
            }
        }
    }
}
