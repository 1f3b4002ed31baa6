// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type PartListProductDataRequestBuilder.
    /// </summary>
    public class PartListProductDataRequestBuilder : BaseRequestBuilder, IPartListProductDataRequestBuilder
    {
        /// <summary>
        /// Constructs a new PartListProductDataRequestBuilder.
        /// </summary>
        public PartListProductDataRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <returns>The built request.</returns>
        public IPartListProductDataRequest Request()
        {
            // Null options mean the product data request carries no query or header options.
            return new PartListProductDataRequest(this.RequestUrl, this.Client, null);
        }
    }
}
