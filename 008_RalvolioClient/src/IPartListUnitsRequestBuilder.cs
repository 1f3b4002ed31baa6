/*
 * Builder contract that yields the units GET request.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IPartListUnitsRequestBuilder : IBaseRequestBuilder
    {
        IPartListUnitsRequest Request();
    }
}
