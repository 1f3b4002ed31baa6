/*
 * Request contract whose GET returns unit calculations as a list of untyped key-value records.
 */
using Microsoft.Graph;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface IPartListUnitCalculationsRequest : IBaseRequest
    {
        Task<List<Dictionary<string, object>>> GetAsync();
    }
}
