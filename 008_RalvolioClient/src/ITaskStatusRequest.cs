using Ralvolio.Common.Models;
using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface ITaskStatusRequest : IBaseRequest
    {
        /// <summary>
        /// Gets the Job.
        /// </summary>
        /// <returns>The Job.</returns>
        Task<JobStatus> GetAsync();
    }
}
