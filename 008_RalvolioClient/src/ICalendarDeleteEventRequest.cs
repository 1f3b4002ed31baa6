using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface ICalendarDeleteEventRequest : IBaseRequest
    {
        /// <summary>
        /// Performs a DELETE request.
        /// </summary>
        Task DeleteAsync();
    }
}
