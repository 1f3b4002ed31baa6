/*
 * Sends a GET to a task's jobs URL and deserializes the body into a sequence of strings. The
 * parameterless overload uses CancellationToken.None. Graph ServiceExceptions are not translated
 * here and reach the caller unchanged.
 */
using Microsoft.Graph;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public class TaskJobsRequest : BaseRequest, ITaskJobsRequest
    {
        public TaskJobsRequest(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public Task<IEnumerable<string>> GetAsync()
            => GetAsync(CancellationToken.None);

        public async Task<IEnumerable<string>> GetAsync(CancellationToken cancellationToken)
        {
            Method = HttpMethods.GET;

            return await SendAsync<IEnumerable<string>>(null, cancellationToken).ConfigureAwait(false);
        }
    }
}
