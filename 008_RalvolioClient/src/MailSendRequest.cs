// Template Source: BaseRequest.cs.tt

namespace Ralvolio.Client
{
    using Ralvolio.Common.Models;
    using Microsoft.Graph;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
  
    /// <summary>
    /// The type MailSendRequest.
    /// </summary>
    public class MailSendRequest : BaseRequest, IMailSendRequest
    {
        /// <summary>
        /// Constructs a new MailSendRequest.
        /// </summary>
        public MailSendRequest(
            string requestUrl,
            IBaseClient client,
            IEnumerable<Option> options)
            : base(requestUrl, client, options)
        {
        }

        /// <summary>
        /// Sends an Mail (represented by a SendMailPostRequestBody) from the authenticated Client's mailbox.
        /// </summary>
        public System.Threading.Tasks.Task PostAsync(RalvolioMail mail)
        {
            // This overload sends with CancellationToken.None.
            return this.PostAsync(mail, CancellationToken.None);
        }

        /// <summary>
        /// Sends an Mail (represented by a SendMailPostRequestBody) from the authenticated Client's mailbox.
        /// </summary>
        public async System.Threading.Tasks.Task PostAsync(RalvolioMail mail, CancellationToken cancellationToken)
        {
            // The mail is posted as JSON to the "/send" URL built by MailRequestBuilder.
            this.Method = Microsoft.Graph.HttpMethods.POST;
            this.ContentType = "application/json";

            try
            {
                // The reply is read as bool but discarded, so success is known only from the
                // absence of an exception.
                await base.SendAsync<bool>(mail, cancellationToken).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                // A server rejection of the mail surfaces as ResponseException with the raw body.
                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }


    }
}
