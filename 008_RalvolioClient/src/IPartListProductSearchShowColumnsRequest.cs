/*
 * Request contract whose GET returns a list of string-to-string maps for the product search
 * show-columns resource.
 */
using Microsoft.Graph;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface IPartListProductSearchShowColumnsRequest : IBaseRequest
    {
        Task<List<Dictionary<string, string>>> GetAsync();
    }
}
