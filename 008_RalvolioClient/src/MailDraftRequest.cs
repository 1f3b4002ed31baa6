// Template Source: BaseRequest.cs.tt

namespace Ralvolio.Client
{
    using Ralvolio.Common.Models;
    using Microsoft.Graph;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The type MailDraftRequest.
    /// </summary>
    public class MailDraftRequest : BaseRequest, IMailDraftRequest
    {
        /// <summary>
        /// Constructs a new MailDraftRequest.
        /// </summary>
        public MailDraftRequest(
            string requestUrl,
            IBaseClient client,
            IEnumerable<Option> options)
            : base(requestUrl, client, options)
        {
        }

        /// <summary>
        /// Creates a draft of an Mail (specifically a SendMailPostRequestBody) on the authenticated Client's mailbox, and returns a GraphMessage.
        /// </summary>
        public System.Threading.Tasks.Task<string> PostAsync(RalvolioMail mail)
        {
            // This overload passes CancellationToken.None, so the draft creation cannot be
            // cancelled.
            return this.PostAsync(mail, CancellationToken.None);
        }

        /// <summary>
        /// Creates a draft of an Mail (specifically a SendMailPostRequestBody) on the authenticated Client's mailbox, and returns a GraphMessage.
        /// </summary>
        public async Task<string> PostAsync(RalvolioMail mail, CancellationToken cancellationToken)
        {
            // The draft is posted as JSON to the URL handed over by MailRequestBuilder.Draft,
            // which is the mail URL itself.
            this.Method = Microsoft.Graph.HttpMethods.POST;
            this.ContentType = "application/json";

            try
            {

                // The raw response is used instead of typed deserialization, so the reply body is
                // returned unchanged as a string.
                using var response = await base.SendAsyncWithGraphResponse(mail, cancellationToken).ConfigureAwait(false);
                // Whatever the server sends, even an empty body, is returned as text and is not
                // validated.
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                // Server error replies surface as ResponseException carrying the raw body.
                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
}
