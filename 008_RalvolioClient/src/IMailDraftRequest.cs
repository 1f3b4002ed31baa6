using Ralvolio.Common.Models;
using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface IMailDraftRequest : IBaseRequest
    {
        /// <summary>
        /// Performs a POST request.
        /// </summary>
        /// <returns>Entry id.</returns>
        Task<string> PostAsync(RalvolioMail mail);
    }
}
