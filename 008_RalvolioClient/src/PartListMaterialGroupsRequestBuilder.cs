// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type PartListMaterialGroupsRequestBuilder.
    /// </summary>
    public class PartListMaterialGroupsRequestBuilder : BaseRequestBuilder, IPartListMaterialGroupsRequestBuilder
    {
        /// <summary>
        /// Constructs a new PartListMaterialGroupsRequestBuilder.
        /// </summary>
        public PartListMaterialGroupsRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <returns>The built request.</returns>
        public IPartListMaterialGroupsRequest Request()
        {
            // Builds a new request per call, with no options.
            return new PartListMaterialGroupsRequest(this.RequestUrl, this.Client);
        }
    }
}
