// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;

    /// <summary>
    /// The type MailRequestBuilder.
    /// </summary>
    public class MailRequestBuilder : BaseRequestBuilder, IMailRequestBuilder
    {
        /// <summary>
        /// Constructs a new MailRequestBuilder.
        /// </summary>
        public MailRequestBuilder(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Gets the request builder for Draft.
        /// </summary>
        /// <returns>The request builder for Draft.</returns>
        public IMailDraftRequestBuilder Draft
        {
            get
            {
                // Draft reuses the mail URL unchanged, so drafting posts to the same URL as the
                // mail resource.
                return new MailDraftRequestBuilder(this.RequestUrl, this.Client);
            }
        }

        /// <summary>
        /// Gets the request builder for Send.
        /// </summary>
        /// <returns>The request builder for Send.</returns>
        public IMailSendRequestBuilder Send
        {
            get
            {
                // Send adds "/send" by string concatenation rather than AppendSegmentToRequestUrl,
                // so a trailing slash on the mail URL would give "//send".
                return new MailSendRequestBuilder(this.RequestUrl + "/send", this.Client);
            }
        }
    }
}
