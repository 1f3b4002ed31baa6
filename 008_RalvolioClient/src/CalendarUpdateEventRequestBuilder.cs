// Template Source: BaseRequestBuilder.cs.tt

namespace Ralvolio.Client
{
    using Microsoft.Graph;
    using System.Collections.Generic;

    /// <summary>
    /// The type CalendarUpdateEventRequestBuilder.
    /// </summary>
    public class CalendarUpdateEventRequestBuilder : BaseRequestBuilder, ICalendarUpdateEventRequestBuilder
    {
        /// <summary>
        /// Constructs a new CalendarUpdateEventRequestBuilder.
        /// </summary>
        public CalendarUpdateEventRequestBuilder(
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
        public ICalendarUpdateEventRequest Request(IEnumerable<Option> options)
        {
            // Each call returns a new request, so options given here apply only to that request
            // and never to the builder.
            return new CalendarUpdateEventRequest(this.RequestUrl, this.Client, options);
        }
    }
}
