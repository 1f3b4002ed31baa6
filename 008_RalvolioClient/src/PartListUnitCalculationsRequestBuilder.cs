// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type PartListUnitCalculationsRequestBuilder.
    /// </summary>
    public class PartListUnitCalculationsRequestBuilder : BaseRequestBuilder, IPartListUnitCalculationsRequestBuilder
    {
        /// <summary>
        /// Constructs a new PartListUnitCalculationsRequestBuilder.
        /// </summary>
        public PartListUnitCalculationsRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <returns>The built request.</returns>
        public IPartListUnitCalculationsRequest Request()
        {
            // Builds a new request per call, with no options.
            return new PartListUnitCalculationsRequest(this.RequestUrl, this.Client);
        }
    }
}
