// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type PartListProductionCodesRequestBuilder.
    /// </summary>
    public class PartListProductionCodesRequestBuilder : BaseRequestBuilder, IPartListProductionCodesRequestBuilder
    {
        /// <summary>
        /// Constructs a new PartListProductionCodesRequestBuilder.
        /// </summary>
        public PartListProductionCodesRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <returns>The built request.</returns>
        public IPartListProductionCodesRequest Request()
        {
            // Builds a new request per call, with no options.
            return new PartListProductionCodesRequest(this.RequestUrl, this.Client);
        }
    }
}
