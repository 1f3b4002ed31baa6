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
    /// The type DocumentRequest.
    /// </summary>
    public class DocumentRequest : BaseRequest, IDocumentRequest
    {
        /// <summary>
        /// Constructs a new DocumentRequest.
        /// </summary>
        public DocumentRequest(
            string requestUrl,
            IBaseClient client,
            IEnumerable<Option> options = null)
            : base(requestUrl, client, options)
        {
        }

        /// <summary>
        /// Retrieves a document.
        /// </summary>
        public async Task<Document> GetAsync()
        {
            // The verb is stored on this instance, so a DocumentRequest used for both GetAsync and
            // PutAsync sends whichever verb the latest call set.
            this.Method = Microsoft.Graph.HttpMethods.GET;
            try
            {
                // No body is sent, and the response is deserialized into a Document.
                // CancellationToken.None means the call cannot be cancelled.
                return await base.SendAsync<Document>(null, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // Only ServiceException is translated: with an inner exception it becomes
                // SendRequestException, otherwise ResponseException with the message and raw body.
                // Other exception types pass through unchanged.
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }

        /// <summary>
        /// Updates a document.
        /// </summary>
        public async System.Threading.Tasks.Task PutAsync(Document document)
        {
            this.Method = Microsoft.Graph.HttpMethods.PUT;
            // The JSON content type is needed because the Document passed to SendAsync becomes the
            // request body.
            this.ContentType = "application/json";

            try
            {
                // The non-generic SendAsync is used, so the response body is not deserialized and
                // the task carries no result.
                await base.SendAsync(document, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
}
