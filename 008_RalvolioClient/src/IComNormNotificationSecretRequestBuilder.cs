using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IComNormNotificationSecretRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Builds the request.
        /// </summary>
        /// <returns>The request.</returns>
        IComNormNotificationSecretRequest Request();
    }
}
