// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;
    using System.Collections.Generic;

    /// <summary>
    /// The type MailSendRequestBuilder.
    /// </summary>
    public class MailSendRequestBuilder : BaseRequestBuilder, IMailSendRequestBuilder
    {
        /// <summary>
        /// Constructs a new MailSendRequestBuilder.
        /// </summary>
        public MailSendRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Builds the request.
        /// </summary> 
        /// <param name="options">The query and header options for the request.</param>
        /// <returns>The built request.</returns>
        public IMailSendRequest Request(IEnumerable<Option> options)
        {
            // Each call returns a new send request with these options.
            return new MailSendRequest(this.RequestUrl, this.Client, options);
        }
    }
}
