/*
 * Builder for the enqueue endpoint. Unlike the other task builders, its Request takes options and
 * passes them on to TaskEnqueueRequest, for example to add headers or query parameters.
 */
using Microsoft.Graph;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Ralvolio.Client
{
    public class TaskEnqueueRequestBuilder : BaseRequestBuilder, ITaskEnqueueRequestBuilder
    {
        public TaskEnqueueRequestBuilder(string requestUrl, IBaseClient client)
            : base(requestUrl, client)
        {
        }

        public ITaskEnqueueRequest Request(IEnumerable<Option> options)
        {
            return new TaskEnqueueRequest(RequestUrl, Client, options);
        }
    }
}
