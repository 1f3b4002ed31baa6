// Template Source: BaseRequest.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The type GeneralServerRequest.
    /// </summary>
    public class GeneralServerRequest : BaseRequest, IGeneralServerRequest
    {
        /// <summary>
        /// Constructs a new GeneralServerRequest.
        /// </summary>
        public GeneralServerRequest(
            string requestUrl,
            IBaseClient client,
            IEnumerable<Microsoft.Graph.HeaderOption> headerOptions)
            : base(requestUrl, client, headerOptions)
        {

        }

        /// <summary>
        /// Unlike the typed requests, this never throws for server error statuses; it turns them
        /// into a GeneralServerResponse holding the status code.
        /// </summary>
        private async Task<GeneralServerResponse> SendAsync(object content)
        {
            try
            {
                // SendAsyncWithGraphResponse keeps the raw HTTP response, so headers such as
                // Content-Type and Content-Disposition stay readable.
                using var generalServerResponse = await base.SendAsyncWithGraphResponse(content, CancellationToken.None, HttpCompletionOption.ResponseContentRead).ConfigureAwait(false);
                // MediaType leaves out parameters such as charset, so "application/pdf; name=x"
                // still compares equal to "application/pdf".
                var contentType = generalServerResponse.Content.Headers.ContentType?.MediaType;
                object responseContent = null;
                // Only octet-stream and PDF are read as bytes; every other type, or a missing one,
                // is read as a string, so other binary types would be text-decoded.
                if (contentType == "application/octet-stream" || contentType == "application/pdf")
                    responseContent = await generalServerResponse.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                else
                    responseContent = await generalServerResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                
                // ResponseContent is a byte[] or a string, depending on the branch above, and
                // callers must check which.
                return new GeneralServerResponse
                {
                     HttpStatusCode = (int)generalServerResponse.StatusCode
                     ,ResponseContent = responseContent
                     ,ContentType = contentType
                     ,ContentDispositionFileName = generalServerResponse.Content.Headers.ContentDisposition?.FileName?.Trim('\"')
                };
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // Only transport failures are rethrown; every HTTP error is returned to the caller
                // as data.
                if (e.InnerException != null)
                    throw new SendRequestException(e);
                // Error replies carry no content type or file name, and the raw body is returned
                // as a string.
                return new GeneralServerResponse
                {
                     HttpStatusCode = (int)e.StatusCode
                     ,ResponseContent = e.RawResponseBody
                     ,ContentType = null
                     ,ContentDispositionFileName = null
                };
            }
        }

        /// <summary>
        /// Do a GeneralServerRequest to Client V3 API.
        /// </summary>
        public async Task<GeneralServerResponse> DeleteAsync(object content)
        {
            // A DELETE may carry a body here because the content object is sent as given.
            this.Method = Microsoft.Graph.HttpMethods.DELETE;
            
            // we need to do deserialization ourselves since we also want to be able to return the response headers, which graph SDK does not allow for other than meta data from different metods
            return await this.SendAsync(content).ConfigureAwait(false);
        }

        /// <summary>
        /// Do a GeneralServerRequest to Client V3 API.
        /// </summary>
        public async Task<GeneralServerResponse> GetAsync()
        {
            // GET sends no body, so SendAsync is passed null.
            this.Method = Microsoft.Graph.HttpMethods.GET;

            // we need to do deserialization ourselves since we also want to be able to return the response headers, which graph SDK does not allow for other than meta data from different metods
            return await this.SendAsync(null).ConfigureAwait(false);
        }

        /// <summary>
        /// Do a GeneralServerRequest to Client V3 API.
        /// </summary>
        public async Task<GeneralServerResponse> PostAsync(object content)
        {
            this.Method = Microsoft.Graph.HttpMethods.POST;

            // we need to do deserialization ourselves since we also want to be able to return the response headers, which graph SDK does not allow for other than meta data from different metods
            return await this.SendAsync(content).ConfigureAwait(false);
        }

        /// <summary>
        /// Do a GeneralServerRequest to Client V3 API.
        /// </summary>
        public async Task<GeneralServerResponse> PutAsync(object content)
        {
            this.Method = Microsoft.Graph.HttpMethods.PUT;
            
            // we need to do deserialization ourselves since we also want to be able to return the response headers, which graph SDK does not allow for other than meta data from different metods
            return await this.SendAsync(content).ConfigureAwait(false);
        }
    }
}
