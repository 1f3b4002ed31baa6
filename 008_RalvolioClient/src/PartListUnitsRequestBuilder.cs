/*
 * Builder for the units endpoint, where each Request call wraps the stored URL and client in a new
 * PartListUnitsRequest without options.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public class PartListUnitsRequestBuilder : BaseRequestBuilder, IPartListUnitsRequestBuilder
    {
        public PartListUnitsRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public IPartListUnitsRequest Request()
        {
            return new PartListUnitsRequest(RequestUrl, Client);
        }
    }
}
