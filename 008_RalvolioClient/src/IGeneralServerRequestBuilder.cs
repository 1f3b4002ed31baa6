using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IGeneralServerRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Builds the Request.
        /// </summary>
        IGeneralServerRequest Request();
    }
}
