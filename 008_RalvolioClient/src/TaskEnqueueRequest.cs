/*
 * Posts a string body with a JSON content type to a task's jobs URL and returns the response body
 * as a raw string, without deserializing it. A Graph ServiceException that has an inner exception
 * becomes a SendRequestException. Any other becomes a ResponseException that includes the raw
 * response body.
 */
using Microsoft.Graph;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public class TaskEnqueueRequest : BaseRequest, ITaskEnqueueRequest
    {
        public TaskEnqueueRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options)
            : base(requestUrl, client, options)
        {
        }

        public Task<string> PostAsync(string arguments)
            => PostAsync(arguments, CancellationToken.None);

        public async Task<string> PostAsync(string arguments, CancellationToken cancellationToken)
        {
            Method = HttpMethods.POST;
            ContentType = "application/json";

            try
            {
                // The using disposes the HTTP response once its content has been read into the
                // returned string.
                using var response = await SendAsyncWithGraphResponse(arguments, cancellationToken).ConfigureAwait(false);

                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException exception)
            {
                if (exception.InnerException is not null) throw new SendRequestException(exception);
                throw new ResponseException(exception.Message, exception.RawResponseBody);
            }
        }
    }
}
