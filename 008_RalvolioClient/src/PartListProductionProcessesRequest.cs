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
    /// The type PartListProductionProcessesRequest.
    /// </summary>
    public class PartListProductionProcessesRequest : BaseRequest, IPartListProductionProcessesRequest
    {
        /// <summary>
        /// Constructs a new PartListProductionProcessesRequest.
        /// </summary>
        public PartListProductionProcessesRequest(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Retrives all the ProductionProcesses.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> GetAsync()
        {
            // No options or body are involved, so the result depends only on the
            // production-processes URL segment.
            this.Method = Microsoft.Graph.HttpMethods.GET;
            try
            {
                // The reply is deserialized into untyped records, one dictionary per process.
                // Passing CancellationToken.None means the wait cannot be cancelled.
                return await base.SendAsync<List<Dictionary<string, object>>>(null, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // Only ServiceException is caught. With an inner exception it is wrapped in
                // SendRequestException; otherwise it becomes a ResponseException built from the
                // message and raw response body.
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
}
