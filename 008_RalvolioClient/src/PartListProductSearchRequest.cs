// Template Source: BaseRequest.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// The type PartListProductSearchRequest.
    /// </summary>
    public class PartListProductSearchRequest : BaseRequest, IPartListProductSearchRequest
    {
        /// <summary>
        /// Constructs a new PartListProductSearchRequest.
        /// </summary>
        public PartListProductSearchRequest(
            string requestUrl,
            IBaseClient client,
            IEnumerable<Option> options)
            : base(requestUrl, client, options)
        {
        }

        /// <summary>
        /// Searches and returns all ProductData that matches the filter.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> GetAsync()
        {
            // The filter is not passed here. It travels in the options given to the constructor,
            // which the base request applies as query or header options.
            this.Method = Microsoft.Graph.HttpMethods.GET;
            try
            {
                // Each matching product comes back as a dictionary of field names to values. No
                // body is sent, and the call cannot be cancelled.
                return await base.SendAsync<List<Dictionary<string, object>>>(null, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // A ServiceException with an inner exception becomes SendRequestException; without
                // one, it becomes a ResponseException carrying the message and raw body.
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
}
