using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface ITaskStatusRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Builds the request.
        /// </summary>
        /// <returns>The request.</returns>
        ITaskStatusRequest Request();
    }
}
