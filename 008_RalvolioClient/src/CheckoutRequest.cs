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
    /// The type CheckoutRequest.
    /// </summary>
    public class CheckoutRequest : BaseRequest, ICheckoutRequest
    {
        /// <summary>
        /// Constructs a new CheckoutRequest.
        /// </summary>
        public CheckoutRequest(
            string requestUrl,
            IBaseClient client)
            : base(requestUrl, client)
        {
        }

        /// <summary>
        /// Checks if a document is checked out and returns a Checkout modell.
        /// </summary>
        public async Task<Checkout> PostAsync()
        {
            // Sends a POST with no body, and the server's Checkout reply is deserialized and
            // returned to the caller.
            this.Method = Microsoft.Graph.HttpMethods.POST;

            try
            {
                return await base.SendAsync<Checkout>(null, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // Transport failures become SendRequestException, while server error replies
                // become ResponseException carrying the raw response body.
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }

        /// <summary>
        /// Checks in a document if it is checked out.
        /// </summary>
        public async Task<Checkout> DeleteAsync()
        {
            // DELETE on the checkout segment checks the document back in, and the reply is read as
            // a Checkout as well.
            this.Method = Microsoft.Graph.HttpMethods.DELETE;
            
            try
            {
                return await base.SendAsync<Checkout>(null, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
}
