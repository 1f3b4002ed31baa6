/*
 * Request contract whose GET returns one product's data as an untyped key-value record.
 */
using Microsoft.Graph;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface IPartListProductDataRequest : IBaseRequest
    {
        Task<Dictionary<string, object>> GetAsync();
    }
}
