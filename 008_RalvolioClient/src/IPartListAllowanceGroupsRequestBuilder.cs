/*
 * Builder contract that yields the allowance-groups GET request.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IPartListAllowanceGroupsRequestBuilder : IBaseRequestBuilder
    {
        IPartListAllowanceGroupsRequest Request();
    }
}
