/*
 * Turns the tasks base URL into per-operation builders. Enqueue and Jobs share
 * {base}/{taskId}/jobs and differ by POST versus GET. Status and Cancel share {base}/jobs/{jobId}
 * and differ by GET versus DELETE. For example, with base .../app/cs/tasks, Cancel("7") targets
 * .../app/cs/tasks/jobs/7. IDs are inserted into the path as given, without escaping.
 */
using Microsoft.Graph;
using System.Diagnostics.CodeAnalysis;

namespace Ralvolio.Client
{
    public class TaskRequestBuilder : BaseRequestBuilder, ITaskRequestBuilder
    {
        public TaskRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public ITaskEnqueueRequestBuilder Enqueue(string taskId)
        {
            return new TaskEnqueueRequestBuilder($"{RequestUrl}/{taskId}/jobs", Client);
        }

        public ITaskStatusRequestBuilder Status(string jobId)
        {
            return new TaskStatusRequestBuilder($"{RequestUrl}/jobs/{jobId}", Client);
        }

        public ITaskJobsRequestBuilder Jobs(string taskId)
        {
            return new TaskJobsRequestBuilder($"{RequestUrl}/{taskId}/jobs", Client);
        }

        public ITaskCancelRequestBuilder Cancel(string jobId)
        {
            return new TaskCancelRequestBuilder($"{RequestUrl}/jobs/{jobId}", Client);
        }
    }
}
