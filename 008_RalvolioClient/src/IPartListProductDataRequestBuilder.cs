/*
 * Builder contract that yields the product-data GET request.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IPartListProductDataRequestBuilder : IBaseRequestBuilder
    {
        IPartListProductDataRequest Request();
    }
}
