/*
 * Builder contract that yields the show-columns GET request.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IPartListProductSearchShowColumnsRequestBuilder : IBaseRequestBuilder
    {
        IPartListProductSearchShowColumnsRequest Request();
    }
}
