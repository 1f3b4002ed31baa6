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
    /// The type PartListAllowanceGroupsRequest.
    /// </summary>
    public class PartListAllowanceGroupsRequest : BaseRequest, IPartListAllowanceGroupsRequest
    {
        /// <summary>
        /// Constructs a new PartListAllowanceGroupsRequest.
        /// </summary>
        public PartListAllowanceGroupsRequest(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Retrives all the AllowanceGroups.
        /// </summary>
        public async Task<List<AllowanceGroup>> GetAsync()
        {
            this.Method = Microsoft.Graph.HttpMethods.GET;
            try
            {
                // No body is sent, and the base SendAsync deserializes the response into a
                // List<AllowanceGroup>. Passing CancellationToken.None means the call cannot be
                // cancelled.
                return await base.SendAsync<List<AllowanceGroup>>(null, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // A ServiceException carrying an inner exception is rethrown as a
                // SendRequestException that wraps the original exception.
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                // Any other ServiceException becomes a ResponseException with only the message and
                // raw response body, so its status code is not passed on.
                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
}
