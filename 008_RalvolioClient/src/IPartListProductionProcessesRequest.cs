/*
 * Request contract whose GET returns production processes as a list of untyped key-value records.
 */
using Microsoft.Graph;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface IPartListProductionProcessesRequest : IBaseRequest
    {
        Task<List<Dictionary<string, object>>> GetAsync();
    }
}
