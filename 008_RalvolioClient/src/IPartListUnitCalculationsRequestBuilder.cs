/*
 * Builder contract that yields the unit-calculations GET request.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IPartListUnitCalculationsRequestBuilder : IBaseRequestBuilder
    {
        IPartListUnitCalculationsRequest Request();
    }
}
