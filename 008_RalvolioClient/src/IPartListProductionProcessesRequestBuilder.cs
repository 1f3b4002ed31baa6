/*
 * Builder contract that yields the production-processes GET request.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IPartListProductionProcessesRequestBuilder : IBaseRequestBuilder
    {
        IPartListProductionProcessesRequest Request();
    }
}
