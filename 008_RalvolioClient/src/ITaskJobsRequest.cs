/*
 * Request contract whose GET returns a task's jobs as a sequence of strings.
 */
using Microsoft.Graph;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface ITaskJobsRequest : IBaseRequest
    {
        Task<IEnumerable<string>> GetAsync();
    }
}
