using Microsoft.Graph;

namespace Ralvolio.Client
{
    /// <summary>
    /// The interface for the request builder IDocumentCollectionRequestBuilder.
    /// </summary>
    public interface IDocumentCollectionRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Gets a <see cref="IDocumentRequestBuilder"/> for the specified Document.
        /// </summary>
        /// <param name="id">The ID for the requested document.</param>
        /// <returns>The <see cref="IDocumentRequestBuilder"/>.</returns>
        IDocumentRequestBuilder this[int id]
        {
            get;
        }
    }
}
