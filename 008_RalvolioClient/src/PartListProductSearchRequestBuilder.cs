// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;
    using System.Collections.Generic;

    /// <summary>
    /// The type PartListProductSearchRequestBuilder.
    /// </summary>
    public class PartListProductSearchRequestBuilder : BaseRequestBuilder, IPartListProductSearchRequestBuilder
    {
        /// <summary>
        /// Constructs a new PartListProductSearchRequestBuilder.
        /// </summary>
        public PartListProductSearchRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <param name="options">The query and header options for the request.</param>
        /// <returns>The built request.</returns>
        public IPartListProductSearchRequest Request(IEnumerable<Option> options)
        {
            // The options carry the search filter, so each search should use a fresh request.
            return new PartListProductSearchRequest(this.RequestUrl, this.Client, options);
        }
    }
}
