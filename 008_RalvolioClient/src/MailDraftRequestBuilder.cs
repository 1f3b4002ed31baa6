// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;
    using System.Collections.Generic;

    /// <summary>
    /// The type MailDraftRequestBuilder.
    /// </summary>
    public class MailDraftRequestBuilder : BaseRequestBuilder, IMailDraftRequestBuilder
    {
        /// <summary>
        /// Constructs a new MailDraftRequestBuilder.
        /// </summary>
        public MailDraftRequestBuilder(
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
        public IMailDraftRequest Request(IEnumerable<Option> options)
        {
            // Builds a new request per call, carrying only the options given here.
            return new MailDraftRequest(this.RequestUrl, this.Client, options);
        }
    }
}
