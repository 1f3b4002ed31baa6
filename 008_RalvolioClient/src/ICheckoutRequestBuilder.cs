using Microsoft.Graph;

namespace Ralvolio.Client
{
    /// <summary>
    /// The interface for the request builder ICheckoutRequestBuilder.
    /// </summary>
    public interface ICheckoutRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Builds the request.
        /// </summary>
        /// <returns>The request.</returns>
        ICheckoutRequest Request();
    }
}
