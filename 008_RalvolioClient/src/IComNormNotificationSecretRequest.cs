using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface IComNormNotificationSecretRequest : IBaseRequest
    {
        /// <summary>
        /// Generates a new com-norm notification secret.
        /// </summary>
        /// <returns>The new com-norm notification secret.</returns>
        Task<string> PostAsync();
    }
}
