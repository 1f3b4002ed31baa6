// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;
    using System.Collections.Generic;

    /// <summary>
    /// The type DocumentRequestBuilder.
    /// </summary>
    public class DocumentRequestBuilder : BaseRequestBuilder, IDocumentRequestBuilder
    {
        /// <summary>
        /// Constructs a new DocumentRequestBuilder.
        /// </summary>
        public DocumentRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <returns>The built request.</returns>
        public IDocumentRequest Request()
        {
            // Passing null options builds the request without any query or header options.
            return new DocumentRequest(this.RequestUrl, this.Client, null);
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <param name="options">The query and header options for the request.</param>
        /// <returns>The built request.</returns>
        public IDocumentRequest Request(IEnumerable<Option> options)
        {
            // The options travel only with this request, so the builder can be reused with
            // different options.
            return new DocumentRequest(this.RequestUrl, this.Client, options);
        }

        /// <summary>
        /// Gets the request builder for Checkout.
        /// </summary>
        /// <returns>The request builder for Checkout.</returns>
        public ICheckoutRequestBuilder Checkout
        {
            get
            {
                // Appends "checkout" below the document URL, so a checkout always targets the one
                // document this builder addresses.
                return new CheckoutRequestBuilder(this.AppendSegmentToRequestUrl("checkout"), this.Client);
            }
        }
    }
}
