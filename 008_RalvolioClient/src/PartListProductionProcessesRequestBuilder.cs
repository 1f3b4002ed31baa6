// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type PartListProductionProcessesRequestBuilder.
    /// </summary>
    public class PartListProductionProcessesRequestBuilder : BaseRequestBuilder, IPartListProductionProcessesRequestBuilder
    {
        /// <summary>
        /// Constructs a new PartListProductionProcessesRequestBuilder.
        /// </summary>
        public PartListProductionProcessesRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <returns>The built request.</returns>
        public IPartListProductionProcessesRequest Request()
        {
            // Builds a new request per call, with no options.
            return new PartListProductionProcessesRequest(this.RequestUrl, this.Client);
        }
    }
}
