/*
 * Builder contract that yields the production-codes GET request.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IPartListProductionCodesRequestBuilder : IBaseRequestBuilder
    {
        IPartListProductionCodesRequest Request();
    }
}
