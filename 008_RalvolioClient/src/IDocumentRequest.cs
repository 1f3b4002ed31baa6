using Ralvolio.Common.Models;
using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    /// <summary>
    /// The interface for the IDocumentRequest.
    /// </summary>
    public interface IDocumentRequest : IBaseRequest
    {
        /// <summary>
        /// Performs a GET request.
        /// </summary>
        /// <returns>The retrieved Document.</returns>
        Task<Document> GetAsync();

        /// <summary>
        /// Performs a PUT request.
        /// </summary>
        /// <param name="document">The Document to request with using PUT.</param>
        Task PutAsync(Document document);
    }
}
