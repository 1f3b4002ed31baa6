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
    /// The type PartListProductSearchShowColumnsRequest.
    /// </summary>
    public class PartListProductSearchShowColumnsRequest : BaseRequest, IPartListProductSearchShowColumnsRequest
    {
        /// <summary>
        /// Constructs a new PartListProductSearchShowColumnsRequest.
        /// </summary>
        public PartListProductSearchShowColumnsRequest(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Retrives all the column headers the ProductSearch filter generates.
        /// </summary>
        public async Task<List<Dictionary<string, string>>> GetAsync()
        {
            // This request takes no options, so the column list depends only on the URL built by
            // PartListRequestBuilder.
            this.Method = Microsoft.Graph.HttpMethods.GET;
            try
            {
                // Each column header is deserialized as a dictionary with string values, unlike
                // the object-valued product records. CancellationToken.None makes the call
                // uncancellable.
                return await base.SendAsync<List<Dictionary<string, string>>>(null, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // If the ServiceException has an inner exception, it is wrapped in
                // SendRequestException. Otherwise a ResponseException is thrown with the service
                // message and raw response body.
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
}
