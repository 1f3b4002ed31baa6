using Microsoft.Graph;
using System.Collections.Generic;

namespace Ralvolio.Client
{
    /// <summary>
    /// The interface for the request builder ICalendarCreateEventRequestBuilder.
    /// </summary>
    public interface ICalendarCreateEventRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Builds the Request.
        /// </summary>
        /// <param name="options">The options.</param>
        ICalendarCreateEventRequest Request(IEnumerable<Option> options);
    }
}
