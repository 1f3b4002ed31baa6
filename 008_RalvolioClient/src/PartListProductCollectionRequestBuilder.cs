// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type PartListProductCollectionRequestBuilder.
    /// </summary>
    public class PartListProductCollectionRequestBuilder : BaseRequestBuilder, IPartListProductCollectionRequestBuilder
    {
        /// <summary>
        /// Constructs a new PartListProductCollectionRequestBuilder.
        /// </summary>
        public PartListProductCollectionRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request for the specified item.
        /// </summary>
        /// <param name="pdId">The id for the item.</param>
        /// <returns>The request builder for the item.</returns>
        public IPartListProductDataRequestBuilder this[int pdId]
        {
            get
            {
                // pdId becomes a single path segment, for example 7 appends "/7" below
                // "product-data".
                return new PartListProductDataRequestBuilder(this.AppendSegmentToRequestUrl($"{pdId}"), this.Client);
            }
        }

    }
}
