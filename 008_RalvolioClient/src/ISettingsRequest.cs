using Ralvolio.Common;
using Microsoft.Graph;
using System.Threading.Tasks;

namespace Ralvolio.Client
{
    public interface ISettingsRequest : IBaseRequest
    {
        /// <summary>
        /// Gets the Settings.
        /// </summary>
        /// <returns>The Settings.</returns>
        Task<Settings> GetAsync();
    }
}
