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
    /// The type PartListUnitCalculationsRequest.
    /// </summary>
    public class PartListUnitCalculationsRequest : BaseRequest, IPartListUnitCalculationsRequest
    {
        /// <summary>
        /// Constructs a new PartListUnitCalculationsRequest.
        /// </summary>
        public PartListUnitCalculationsRequest(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Retrives all UnitCalculations.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> GetAsync()
        {
            // The verb is set before the try, so it is in place when the base SendAsync builds the
            // HTTP message.
            this.Method = Microsoft.Graph.HttpMethods.GET;
            try
            {
                // The unit-calculations URL is fetched without a body, and the reply is read into
                // a list of dictionaries mapping field names to values.
                return await base.SendAsync<List<Dictionary<string, object>>>(null, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // An inner exception leads to a SendRequestException wrapping the
                // ServiceException. Without one, a ResponseException carries the message and raw
                // body, and other fields such as the status code are dropped.
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
}
