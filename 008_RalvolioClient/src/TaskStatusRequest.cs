/*
 * Sends a GET to a job's URL and deserializes the response into a JobStatus. The parameterless
 * overload uses CancellationToken.None, and Graph ServiceExceptions propagate untranslated.
 */
using Ralvolio.Common.Models;
using Microsoft.Graph;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public class TaskStatusRequest : BaseRequest, ITaskStatusRequest
    {
        public TaskStatusRequest(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public Task<JobStatus> GetAsync()
            => GetAsync(CancellationToken.None);

        public async Task<JobStatus> GetAsync(CancellationToken cancellationToken)
        {
            Method = HttpMethods.GET;

            return await SendAsync<JobStatus>(null, cancellationToken).ConfigureAwait(false);
        }
    }
}
