// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type DocumentCollectionRequestBuilder.
    /// </summary>
    public class DocumentCollectionRequestBuilder : BaseRequestBuilder, IDocumentCollectionRequestBuilder
    {
        /// <summary>
        /// Constructs a new DocumentCollectionRequestBuilder.
        /// </summary>
        public DocumentCollectionRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request for the specified item.
        /// </summary>
        /// <param name="id">The id for the item.</param>
        /// <returns>The request builder for the item.</returns>
        public IDocumentRequestBuilder this[int id]
        {
            // The integer id is formatted into a single path segment, for example id 42 appends
            // "/42" to the collection URL.
            get
            {
                return new DocumentRequestBuilder(this.AppendSegmentToRequestUrl($"{id}"), this.Client);
            }
        }

    }
}
