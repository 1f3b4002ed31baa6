// Template Source: BaseRequest.cs.tt

namespace Ralvolio.Client
{
    using Ralvolio.Common.Models;
    using Microsoft.Graph;
    using System;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
  
    /// <summary>
    /// The type ComNormNotificationSecretRequest.
    /// </summary>
    public class ComNormNotificationSecretRequest : BaseRequest, IComNormNotificationSecretRequest
    {
        /// <summary>
        /// Constructs a new ComNormNotificationSecretRequest.
        /// </summary>
        public ComNormNotificationSecretRequest(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Generates a new secret from the Service to use when authenticating towards ComNorm API.
        /// </summary>
        public Task<string> PostAsync()
        {
            // This overload cannot be cancelled because it passes CancellationToken.None.
            return this.PostAsync(CancellationToken.None);
        }

        /// <summary>
        /// Generates a new secret from the Service to use when authenticating towards ComNorm API.
        /// </summary>
        public async Task<string> PostAsync(CancellationToken cancellationToken)
        {
            // No try/catch here, so a ServiceException from the SDK reaches the caller unwrapped,
            // unlike the other requests.
            this.Method = Microsoft.Graph.HttpMethods.POST;

            var newEntity = await this.SendAsync<NotificationSecret>(null, cancellationToken).ConfigureAwait(false);
            // Returns only the secret's Value; a null NotificationSecret here would throw
            // NullReferenceException.
            return newEntity.Value;
        }
    }
}
