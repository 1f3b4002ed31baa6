/*
 * Sends a GET for the settings resource and deserializes the response into a Settings object. The
 * parameterless overload passes CancellationToken.None. Unlike the units request, Graph
 * ServiceExceptions are not translated here and reach the caller unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ralvolio.Common;
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public class SettingsRequest : BaseRequest, ISettingsRequest
    {
        public SettingsRequest(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public Task<Settings> GetAsync()
            => GetAsync(CancellationToken.None);

        public async Task<Settings> GetAsync(CancellationToken cancellationToken)
        {
            Method = HttpMethods.GET;

            return await SendAsync<Settings>(null, cancellationToken).ConfigureAwait(false);
        }
    }
}
