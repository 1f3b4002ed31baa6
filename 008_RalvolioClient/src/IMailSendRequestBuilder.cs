using Microsoft.Graph;
using System.Collections.Generic;

namespace Ralvolio.Client
{
    /// <summary>
    /// The interface for the request builder for Send.
    /// </summary>
    public interface IMailSendRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// The options are passed on to the send request.
        /// </summary>
        IMailSendRequest Request(IEnumerable<Option> options);
    }
}
