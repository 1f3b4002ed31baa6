/*
 * Builder contract that yields the server-info request for its URL.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IApplicationServerInfoRequestBuilder : IBaseRequestBuilder
    {
        IApplicationServerInfoRequest Request();
    }
}
