using System.Diagnostics.CodeAnalysis;
using Microsoft.Graph;

namespace Ralvolio.Client
{
    public interface IMailRequestBuilder : IBaseRequestBuilder
    {
        /// <summary>
        /// Gets the request builder for Send.
        /// </summary>
        IMailSendRequestBuilder Send { get; }

        /// <summary>
        /// Gets the request builder for Draft.
        /// </summary>
        IMailDraftRequestBuilder Draft { get; }
    }
}
