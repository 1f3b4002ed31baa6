/*
 * Request contract whose GET returns production codes as a list of untyped key-value records.
 */
using Microsoft.Graph;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface IPartListProductionCodesRequest : IBaseRequest
    {
        Task<List<Dictionary<string, object>>> GetAsync();
    }
}
