// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;
    using System.Collections.Generic;
    using System.Net.Http;

    /// <summary>
    /// The type GeneralServerRequestBuilder.
    /// </summary>
    public class GeneralServerRequestBuilder : BaseRequestBuilder, IGeneralServerRequestBuilder
    {
        /// <summary>
        /// Kept only to pass to each request built, because the base builder does not store header
        /// options.
        /// </summary>
        private IEnumerable<HeaderOption> HeaderOptions { get; }

        /// <summary>
        /// Constructs a new GeneralServerRequestBuilder.
        /// </summary>
        public GeneralServerRequestBuilder(
            string requestUrl,
            IBaseClient client,
            IEnumerable<HeaderOption> headerOptions)
            : base(requestUrl, client)
        {
            // The collection is stored by reference, so changes the caller makes to it later show
            // up in requests built afterwards.
            HeaderOptions = headerOptions;
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <returns>The built request.</returns>
        public IGeneralServerRequest Request()
        {
           // The header options held by the builder are handed to every request it builds.
           return new GeneralServerRequest(this.RequestUrl, this.Client, HeaderOptions);
        }
    }
}
