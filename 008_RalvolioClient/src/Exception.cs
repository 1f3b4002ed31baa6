/*
 * Abstract base for this library's exceptions, passing the message and optional inner exception
 * straight to the core exception type.
 */
namespace Ralvolio.Client {
    public abstract class Exception : Ralvolio.Core.Exception {
        public Exception(string exceptionMessage) : base(exceptionMessage) { }
        public Exception(string exceptionMessage, System.Exception innerException) : base(exceptionMessage, innerException) { }
    }
}
