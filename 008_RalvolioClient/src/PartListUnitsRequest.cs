/*
 * Sends a GET for the part-list units and deserializes the body into a list of untyped key-value
 * records. A Graph ServiceException is translated into this client's own exceptions. If it has an
 * inner exception, it becomes a SendRequestException built from the inner messages. Otherwise it
 * becomes a ResponseException that carries the raw response body.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public class PartListUnitsRequest : BaseRequest, IPartListUnitsRequest
    {
        public PartListUnitsRequest(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public async Task<List<Dictionary<string, object>>> GetAsync()
        {
            Method = HttpMethods.GET;

            try
            {
                // ResponseContentRead makes the whole body buffered before it is deserialized, and
                // no cancellation is possible here.
                return await SendAsync<List<Dictionary<string, object>>>(
                    null,
                    CancellationToken.None,
                    HttpCompletionOption.ResponseContentRead
                ).ConfigureAwait(false);
            }
            catch (Microsoft.Graph.ServiceException exception)
            {
                if (exception.InnerException is not null) throw new SendRequestException(exception);
                throw new ResponseException(exception.Message, exception.RawResponseBody);
            }
        }
    }
}
