using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface IGeneralServerRequest : IBaseRequest
    {
        /// <summary>
        /// Performs a GET request.
        /// </summary>
        Task<GeneralServerResponse> GetAsync();

        /// <summary>
        /// Performs a POST request.
        /// </summary>
        Task<GeneralServerResponse> PostAsync(object content);

        /// <summary>
        /// Performs a PUT request.
        /// </summary>
        Task<GeneralServerResponse> PutAsync(object content);

        /// <summary>
        /// Performs a DELETE request.
        /// </summary>
        Task<GeneralServerResponse> DeleteAsync(object content);
    }
}
