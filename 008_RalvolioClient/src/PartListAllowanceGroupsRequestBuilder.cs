// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type PartListAllowanceGroupsRequestBuilder.
    /// </summary>
    public class PartListAllowanceGroupsRequestBuilder : BaseRequestBuilder, IPartListAllowanceGroupsRequestBuilder
    {
        /// <summary>
        /// Constructs a new PartListAllowanceGroupsRequestBuilder.
        /// </summary>
        public PartListAllowanceGroupsRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <returns>The built request.</returns>
        public IPartListAllowanceGroupsRequest Request()
        {
            // Builds a new request per call, with no options.
            return new PartListAllowanceGroupsRequest(this.RequestUrl, this.Client);
        }
    }
}
