/*
 * Builder contract for task operations, where enqueue and jobs listing take a task ID, and status
 * and cancel take a job ID.
 */
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface ITaskRequestBuilder : IBaseRequestBuilder
    {
        ITaskEnqueueRequestBuilder Enqueue(string taskId);
        ITaskStatusRequestBuilder Status(string jobId);
        ITaskJobsRequestBuilder Jobs(string taskId);
        ITaskCancelRequestBuilder Cancel(string jobId);
    }
}
