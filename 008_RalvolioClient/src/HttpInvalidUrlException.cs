/*
 * Thrown by HttpClient's constructor when the server URL is rejected as base address.
 */
namespace Ralvolio.Client {
    public class HttpInvalidUrlException : Exception {
        public HttpInvalidUrlException(string exceptionMessage) : base(exceptionMessage) { }
    }
}
