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
    /// The type PartListProductionCodesRequest.
    /// </summary>
    public class PartListProductionCodesRequest : BaseRequest, IPartListProductionCodesRequest
    {
        /// <summary>
        /// Constructs a new PartListProductionCodesRequest.
        /// </summary>
        public PartListProductionCodesRequest(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Retrives all the ProductionCodes.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> GetAsync()
        {
            // GET is set on this instance before sending, and the URL already ends in the
            // production-codes segment.
            this.Method = Microsoft.Graph.HttpMethods.GET;
            try
            {
                // A null body is sent, and the JSON reply is read into a list of dictionaries
                // keyed by field name, one per production code.
                return await base.SendAsync<List<Dictionary<string, object>>>(null, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // An inner exception leads to SendRequestException; otherwise a ResponseException
                // keeps only the message and raw body.
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
}
