/*
 * Sends a DELETE to its job URL and ignores any response body. The overload without a token uses
 * CancellationToken.None. Graph ServiceExceptions are not translated and reach the caller.
 */
using Microsoft.Graph;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public class TaskCancelRequest : BaseRequest, ITaskCancelRequest
    {
        public TaskCancelRequest(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public Task DeleteAsync()
            => DeleteAsync(CancellationToken.None);

        public async Task DeleteAsync(CancellationToken cancellationToken)
        {
            Method = HttpMethods.DELETE;

            await SendAsync(null, cancellationToken: cancellationToken).ConfigureAwait(false);
        }
    }
}
