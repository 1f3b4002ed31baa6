using Microsoft.Graph;
using System.Collections.Generic;

namespace Ralvolio.Client
{
    public interface ITaskEnqueueRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Builds the Request.
        /// </summary>
        /// <param name="options">The options.</param>
        ITaskEnqueueRequest Request(IEnumerable<Option> options);
    }
}
