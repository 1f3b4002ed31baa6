// Template Source: BaseRequest.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The type PartListProductDataRequest.
    /// </summary>
    public class PartListProductDataRequest : BaseRequest, IPartListProductDataRequest
    {
        /// <summary>
        /// Constructs a new PartListProductDataRequest.
        /// </summary>
        public PartListProductDataRequest(
            string requestUrl,
            IBaseClient client,
            IEnumerable<Option> options = null)
            : base(requestUrl, client, options)
        {
        }

        /// <summary>
        /// Gets a single ProductData by pdId
        /// </summary>
        public Task<Dictionary<string, object>> GetAsync()
        {
            // Forwards with CancellationToken.None, so the parameterless overload shares one
            // implementation with the cancellable one.
            return this.GetAsync(CancellationToken.None);
        }

        /// <summary>
        /// Gets a single ProductData by pdId
        /// </summary>
        public async Task<Dictionary<string, object>> GetAsync(CancellationToken cancellationToken)
        {
            try
            {
                // The verb is assigned inside the try, ahead of the send. Only ServiceException is
                // caught, so any other exception raised here propagates unchanged.
                this.Method = Microsoft.Graph.HttpMethods.GET;
                // Returns a single product record as a string-keyed dictionary. The request URL
                // already ends in the pdId segment that PartListProductCollectionRequestBuilder
                // appended.
                return await base.SendAsync<Dictionary<string, object>>(null, cancellationToken).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // Failures with an inner exception are wrapped in SendRequestException; the rest
                // become a ResponseException with the message and raw response body.
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
}
