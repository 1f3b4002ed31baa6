/*
 * Builder for the settings endpoint, where each Request call wraps the stored URL and client in a
 * new SettingsRequest.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public class SettingsRequestBuilder : BaseRequestBuilder, ISettingsRequestBuilder
    {
        public SettingsRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public ISettingsRequest Request()
        {
            return new SettingsRequest(RequestUrl, Client);
        }
    }
}
