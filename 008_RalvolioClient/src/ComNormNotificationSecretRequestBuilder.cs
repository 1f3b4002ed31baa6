// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type ComNormNotificationSecretRequestBuilder.
    /// </summary>
    public class ComNormNotificationSecretRequestBuilder : BaseRequestBuilder, IComNormNotificationSecretRequestBuilder
    {
        /// <summary>
        /// Constructs a new ComNormNotificationSecretRequestBuilder.
        /// </summary>
        public ComNormNotificationSecretRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <returns>The built request.</returns>
        public IComNormNotificationSecretRequest Request()
        {
            // A new request is created per call, so the Method set on one request never affects
            // another.
            return new ComNormNotificationSecretRequest(this.RequestUrl, this.Client);
        }
    }
}
