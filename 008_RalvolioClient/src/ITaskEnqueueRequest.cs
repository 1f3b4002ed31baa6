using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface ITaskEnqueueRequest : IBaseRequest
    {
        /// <summary>
        /// Performs a POST request.
        /// </summary>
        Task<string> PostAsync(string arguments);
    }
}
