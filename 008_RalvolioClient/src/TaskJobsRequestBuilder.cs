/*
 * Builder whose Request creates a TaskJobsRequest for the stored URL, which
 * TaskRequestBuilder.Jobs sets to {taskId}/jobs.
 */
using Microsoft.Graph;
using System.Diagnostics.CodeAnalysis;

namespace Ralvolio.Client
{
    public class TaskJobsRequestBuilder : BaseRequestBuilder, ITaskJobsRequestBuilder
    {
        public TaskJobsRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public ITaskJobsRequest Request()
        {
            return new TaskJobsRequest(RequestUrl, Client);
        }
    }
}
