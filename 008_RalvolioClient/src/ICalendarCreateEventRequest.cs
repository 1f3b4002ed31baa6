using Ralvolio.Common.Models;
using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface ICalendarCreateEventRequest : IBaseRequest
    {
        /// <summary>
        ///     Creates the specified RalvolioEvent using POST.
        /// </summary>
        Task<string> PostAsync(RalvolioEvent ralvolioEvent);
    }
}
