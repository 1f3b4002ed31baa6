/*
 * Builder whose Request creates a TaskStatusRequest for the stored URL, which
 * TaskRequestBuilder.Status sets to tasks/jobs/{jobId}.
 */
using Ralvolio.Common.Models;
using Microsoft.Graph;
using System.Diagnostics.CodeAnalysis;

namespace Ralvolio.Client
{
    public class TaskStatusRequestBuilder : BaseRequestBuilder, ITaskStatusRequestBuilder
    {
        public TaskStatusRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public ITaskStatusRequest Request()
        {
            return new TaskStatusRequest(RequestUrl, Client);
        }
    }
}
