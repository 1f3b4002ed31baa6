// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type CheckoutRequestBuilder.
    /// </summary>
    public class CheckoutRequestBuilder : BaseRequestBuilder, ICheckoutRequestBuilder
    {
        /// <summary>
        /// Constructs a new CheckoutRequestBuilder.
        /// </summary>
        public CheckoutRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <returns>The built request.</returns>
        public ICheckoutRequest Request()
        {
            // Each call returns a new request sharing the builder's URL and client, with no query
            // or header options.
            return new CheckoutRequest(this.RequestUrl, this.Client);
        }
    }
}
