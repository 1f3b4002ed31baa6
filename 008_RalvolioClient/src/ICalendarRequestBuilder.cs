using Microsoft.Graph;

namespace Ralvolio.Client
{
    /// <summary>
    /// The interface for the request builder ICalendarRequestBuilder.
    /// </summary>
    public interface ICalendarRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Gets the request builder for CreateEvent.
        /// </summary>
        ICalendarCreateEventRequestBuilder CreateEvent { get; }

        /// <summary>
        /// Gets the request for UpdateEvent.
        /// </summary>
        /// <param name="eventId">The eventId.</param>
        ICalendarUpdateEventRequestBuilder UpdateEvent(string eventId);

        /// <summary>
        /// Gets the request for DeleteEvent.
        /// </summary>
        /// <param name="eventId">The eventId.</param>
        ICalendarDeleteEventRequestBuilder DeleteEvent(string eventId);
    }
}
