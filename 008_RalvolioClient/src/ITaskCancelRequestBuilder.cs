using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface ITaskCancelRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Builds the Request.
        /// </summary>
        ITaskCancelRequest Request();
    }
}
