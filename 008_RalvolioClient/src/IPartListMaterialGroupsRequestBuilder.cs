/*
 * Builder contract that yields the material-groups GET request.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IPartListMaterialGroupsRequestBuilder : IBaseRequestBuilder
    {
        IPartListMaterialGroupsRequest Request();
    }
}
