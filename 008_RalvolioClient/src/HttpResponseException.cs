/*
 * Carries the server response that made an operation fail and adds its status and reason phrase to
 * the message. The status line appears only for non-success codes, for example "Http status code:
 * 404 - NotFound"; a 200 whose JSON reported failure shows only the reason phrase, if it has one.
 */
using System;
using System.Net.Http;

namespace Ralvolio.Client {
    public class HttpResponseException : Exception {
        private readonly HttpResponseMessage m_ResponseMessage = null;

        public HttpResponseException(string exceptionMessage, HttpResponseMessage responseMessage) : base(exceptionMessage) {
            this.m_ResponseMessage = responseMessage;
        }
        
        public override string Message {
            get {
                string fullMessage = base.Message;
                if (!this.m_ResponseMessage.IsSuccessStatusCode) {
                    fullMessage += $"{Environment.NewLine}{Environment.NewLine}Http status code: {(int)this.m_ResponseMessage.StatusCode} - {this.m_ResponseMessage.StatusCode}";
                }
                if (!String.IsNullOrWhiteSpace(this.m_ResponseMessage.ReasonPhrase)) {
                    fullMessage += $"{Environment.NewLine}{Environment.NewLine}Http response message: {this.m_ResponseMessage.ReasonPhrase}";
                }
                return fullMessage;
            }
        }
    }
}
