using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface ITaskJobsRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Builds the Request.
        /// </summary>
        ITaskJobsRequest Request();
    }
}
