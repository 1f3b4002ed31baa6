/*
 * Builder contract indexed by a product ID, giving that product's data request builder.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IPartListProductCollectionRequestBuilder : IBaseRequestBuilder
    {
        IPartListProductDataRequestBuilder this[int pdId]
        {
            get;
        }
    }
}
