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
    /// The type PartListMaterialGroupsRequest.
    /// </summary>
    public class PartListMaterialGroupsRequest : BaseRequest, IPartListMaterialGroupsRequest
    {
        /// <summary>
        /// Constructs a new PartListMaterialGroupsRequest.
        /// </summary>
        public PartListMaterialGroupsRequest(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Retrives all the MaterialGroups.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> GetAsync()
        {
            // GET is set before the try, so only the send itself is covered by the error
            // translation below.
            this.Method = Microsoft.Graph.HttpMethods.GET;
            try
            {
                // The response is deserialized into a list of string-keyed dictionaries, so each
                // material group comes back as loose key/value pairs rather than a typed model.
                return await base.SendAsync<List<Dictionary<string, object>>>(null, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // If there is an inner exception, the ServiceException is wrapped in
                // SendRequestException. Otherwise the code falls through to a ResponseException
                // with the message and raw body.
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
}
