using Microsoft.Graph;

namespace Ralvolio.Client
{
    /// <summary>
    /// The interface for IServiceClient.
    /// </summary>
    public interface IServiceClient : IBaseClient
    {
        /// <summary>
        /// Gets the request builder for ApplicationServerInfo.
        /// </summary>
        IApplicationServerInfoRequestBuilder ApplicationServerInfo { get; }

        /// <summary>
        /// Gets the request builder for Mail.
        /// </summary>
        IMailRequestBuilder Mail { get; }

        /// <summary>
        /// Gets the request builder for Calendar.
        /// </summary>
        ICalendarRequestBuilder Calendar { get; }

        /// <summary>
        /// Gets the request builder for DokV.
        /// </summary>
        IDocumentCollectionRequestBuilder DokV { get; }

        /// <summary>
        /// Gets the request builder for PartList.
        /// </summary>
        IPartListRequestBuilder PartList { get; }

        /// <summary>
        /// Gets the request builder for Settings.
        /// </summary>
        ISettingsRequestBuilder Settings { get; }

        /// <summary>
        /// Gets the request builder for PyServer.
        /// </summary>
        IGeneralServerRequestBuilder PyServer(string relativeUrl);

        /// <summary>
        /// Gets the request builder for Jobs.
        /// </summary>
        ITaskRequestBuilder Task { get; }

        /// <summary>
        /// Gets the request builder for ComNormNotificationSecret.
        /// </summary>
        IComNormNotificationSecretRequestBuilder ComNormNotificationSecret { get; }
    }
}
