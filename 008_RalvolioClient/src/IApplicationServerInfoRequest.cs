/*
 * Request contract whose GET returns the application server's info.
 */
using Ralvolio.Common.Models;
using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface IApplicationServerInfoRequest : IBaseRequest
    {
        Task<ServerInfoResult> GetAsync();
    }
}
