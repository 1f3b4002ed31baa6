using Ralvolio.Common.Models;
using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface IMailSendRequest : IBaseRequest
    {
        /// <summary>
        /// Performs a POST request.
        /// </summary>
        Task PostAsync(RalvolioMail mail);
    }
}
