using Microsoft.Graph;
using System.Collections.Generic;

namespace Ralvolio.Client
{
    /// <summary>
    /// The interface for the request builder ICalendarUpdateEventRequestBuilder.
    /// </summary>
    public interface ICalendarUpdateEventRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Builds the Request.
        /// </summary>
        /// <param name="options">The options.</param>
        ICalendarUpdateEventRequest Request(IEnumerable<Option> options);
    }
}
