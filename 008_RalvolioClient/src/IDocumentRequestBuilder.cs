using Microsoft.Graph;
using System.Collections.Generic;

namespace Ralvolio.Client
{
    /// <summary>
    /// The interface for the request builder IDocumentRequestBuilder.
    /// </summary>
    public interface IDocumentRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Builds the request.
        /// </summary>
        /// <returns>The request.</returns>
        IDocumentRequest Request();

        /// <summary>
        /// Builds the request.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <returns>The <see cref="IDocumentRequest"/>.</returns>
        IDocumentRequest Request(IEnumerable<Option> options);

        /// <summary>
        /// Gets the request builder for Checkout.
        /// </summary>
        ICheckoutRequestBuilder Checkout
        {
            // Check-out is scoped to the document chosen through the indexer.
            get;
        }
    }
}
