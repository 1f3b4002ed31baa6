/*
 * Request contract whose GET returns the part list's allowance groups.
 */
using Microsoft.Graph;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface IPartListAllowanceGroupsRequest : IBaseRequest
    {
        Task<List<AllowanceGroup>> GetAsync();
    }
}
