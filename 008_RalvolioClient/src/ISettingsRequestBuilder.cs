using Microsoft.Graph;

namespace Ralvolio.Client
{
    /// <summary>
    /// The interface for the request builder ISettingsRequestBuilder.
    /// </summary>
    public interface ISettingsRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Builds the request.
        /// </summary>
        /// <returns>The request.</returns>
        ISettingsRequest Request();
    }
}
