using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface ICheckoutRequest : IBaseRequest
    {
        /// <summary>
        /// Checkouts the document.
        /// </summary>
        /// <returns>Status code upon success.</returns>
        Task<Checkout> PostAsync();

        /// <summary>
        /// Checkins the document.
        /// </summary>
        /// <returns>Status code upon success.</returns>
        Task<Checkout> DeleteAsync();
    }
}
