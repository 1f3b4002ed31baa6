using Microsoft.Graph;
using System.Collections.Generic;

namespace Ralvolio.Client
{
    /// <summary>
    /// The interface for the request builder ICalendarDeleteEventRequestBuilder.
    /// </summary>
    public interface ICalendarDeleteEventRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Builds the Request.
        /// </summary>
        /// <param name="options">The options.</param>
        ICalendarDeleteEventRequest Request(IEnumerable<Option> options);
    }
}
