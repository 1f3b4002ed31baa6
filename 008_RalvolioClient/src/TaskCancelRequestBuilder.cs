/*
 * Builder whose Request creates a TaskCancelRequest for the stored URL, which
 * TaskRequestBuilder.Cancel sets to tasks/jobs/{jobId}.
 */
using Microsoft.Graph;
using System.Diagnostics.CodeAnalysis;

namespace Ralvolio.Client
{
    public class TaskCancelRequestBuilder : BaseRequestBuilder, ITaskCancelRequestBuilder
    {
        public TaskCancelRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public ITaskCancelRequest Request()
        {
            return new TaskCancelRequest(RequestUrl, Client);
        }
    }
}
