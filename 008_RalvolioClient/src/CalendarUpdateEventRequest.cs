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
    /// The type CalendarUpdateEventRequest.
    /// </summary>
    public class CalendarUpdateEventRequest : BaseRequest, ICalendarUpdateEventRequest
    {
        /// <summary>
        /// Constructs a new CalendarUpdateEventRequest.
        /// </summary>
        public CalendarUpdateEventRequest(
            string requestUrl,
            IBaseClient client,
            IEnumerable<Option> options)
            : base(requestUrl, client, options)
        {
        }

        /// <summary>
        /// Updates a RalvolioEvent.
        /// </summary>
        public System.Threading.Tasks.Task PutAsync(RalvolioEvent ralvolioEvent)
        {
            return PutAsync(ralvolioEvent, CancellationToken.None);
        }

        /// <summary>
        /// Updates a RalvolioEvent.
        /// </summary>
        public async System.Threading.Tasks.Task PutAsync(RalvolioEvent ralvolioEvent, CancellationToken cancellationToken)
        {
            // PUT and a JSON content type are stored on the request itself before sending; the
            // base SendAsync reads them when it builds the HTTP message.
            this.Method = Microsoft.Graph.HttpMethods.PUT;
            this.ContentType = "application/json";

            try
            {
                // HttpCompletionOption.ResponseContentRead makes the call wait until the whole
                // response body is read. Nothing is returned, so finishing without an exception is
                // the only sign of success.
                await base.SendAsync(ralvolioEvent, cancellationToken, HttpCompletionOption.ResponseContentRead).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException e)
            {
                // A ServiceException with an inner exception is wrapped whole in
                // SendRequestException; one without becomes a ResponseException holding only its
                // message and raw response body.
                if (e.InnerException != null)
                    throw new SendRequestException(e);

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
}
