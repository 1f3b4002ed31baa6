using Microsoft.Graph;
using System.Collections.Generic;

namespace Ralvolio.Client
{
    /// <summary>
    /// The interface for the request builder for Draft.
    /// </summary>
    public interface IMailDraftRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// The options are passed on to the draft request.
        /// </summary>
        IMailDraftRequest Request(IEnumerable<Option> options);
    }
}
