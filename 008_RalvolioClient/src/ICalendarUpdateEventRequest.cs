using Ralvolio.Common.Models;
using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface ICalendarUpdateEventRequest : IBaseRequest
    {
        /// <summary>
        /// Performs a PUT request.
        /// </summary>
        /// <param name="ralvolioEvent">The ralvolioEvent to request with using PUT.</param>
        Task PutAsync(RalvolioEvent ralvolioEvent);
    }
}
