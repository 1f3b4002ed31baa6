using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using Ralvolio.Client.Translations;
using Ralvolio.Common.Models;
using Microsoft.Graph;

namespace Ralvolio.Client
{
    /// <summary>
    /// The service client.
    /// </summary>
    public class ServiceClient : BaseClient, IServiceClient
    {
        /// <summary>
        /// When set, this replaces BaseUrl + "/app/py" for every Python-server route.
        /// </summary>
        private readonly string m_PythonServerUrlOverride;
        /// <summary>
        /// When set, this replaces BaseUrl + "/app/cs" for every .NET-server route.
        /// </summary>
        private readonly string m_DotNetServerUrlOverride;
        /// <summary>
        /// This is null when the shorter constructor is used, and then only the client-time header
        /// is sent.
        /// </summary>
        private readonly RalvolioHeaders m_RalvolioHeaders;

        private string PythonServerUrl
        {
            get
            {
                // Both null and "" count as no override, so the path is derived from BaseUrl.
                if (!string.IsNullOrEmpty(m_PythonServerUrlOverride)) return m_PythonServerUrlOverride;

                return BaseUrl + "/app/py";
            }
        }

        private string DotNetServerUrl
        {
            get
            {
                // Both null and "" count as no override, so the path is derived from BaseUrl.
                if (!string.IsNullOrEmpty(m_DotNetServerUrlOverride)) return m_DotNetServerUrlOverride;

                return BaseUrl + "/app/cs";
            }
        }

        /// <summary>
        /// Constructs a new <see cref="ServiceClient"/>.
        /// </summary>
        /// <param name="baseUrl">The base URL of the API.</param>
        public ServiceClient(string baseUrl, HttpClient httpClient)
            : base(baseUrl, httpClient)
        {
        }

        /// <summary>
        /// Constructs a new <see cref="ServiceClient"/>.
        /// </summary>
        /// <param name="baseUrl">The base URL of the API.</param>
        public ServiceClient(string baseUrl, string pythonServerUrlOverride, string dotNetServerUrlOverride, RalvolioHeaders ralvolioHeaders, HttpClient httpClient)
            : base(baseUrl, httpClient)
        {
            // The overrides and headers can only be set here; the other constructor leaves all
            // three null.
            m_PythonServerUrlOverride = pythonServerUrlOverride;
            m_DotNetServerUrlOverride = dotNetServerUrlOverride;
            m_RalvolioHeaders = ralvolioHeaders;
        }

        /// <summary>
        /// Gets the request builder for ApplicationServerInfo.
        /// </summary>
        public IApplicationServerInfoRequestBuilder ApplicationServerInfo
        {
            get => new ApplicationServerInfoRequestBuilder($"{DotNetServerUrl}/ServerInfo", this);
        }

        /// <summary>
        /// Gets the request builder for Mail.
        /// </summary>
        public IMailRequestBuilder Mail
        {
            get => new MailRequestBuilder($"{DotNetServerUrl}/mail", this);
        }

        /// <summary>
        /// Gets the request builder for Calendar.
        /// </summary>
        public ICalendarRequestBuilder Calendar
        {
            get => new CalendarRequestBuilder($"{DotNetServerUrl}/calendar", this);
        }

        /// <summary>
        /// Gets the request builder for DokV.
        /// </summary>
        public IDocumentCollectionRequestBuilder DokV
        {
            // Documents go to BaseUrl directly and never through either server override.
            get => new DocumentCollectionRequestBuilder($"{BaseUrl}/rest/documents", this);
        }

        /// <summary>
        /// Gets the request builder for PartList.
        /// </summary>
        public IPartListRequestBuilder PartList
        {
            // Part-list data is the one typed route served by the Python server.
            get => new PartListRequestBuilder($"{PythonServerUrl}/part-list", this);
        }

        /// <summary>
        /// Gets the request builder for Settings.
        /// </summary>
        public ISettingsRequestBuilder Settings
        {
            get => new SettingsRequestBuilder($"{DotNetServerUrl}/resources/settings", this);
        }

        /// <summary>
        /// Gets the request builder for PyServer.
        /// </summary>
        public IGeneralServerRequestBuilder PyServer(string relativeUrl)
        {
            // Leading and trailing slashes are trimmed, so "/x/" and "x" both give "{py}/x". A
            // null relativeUrl throws here.
            string requestUrl = $"{PythonServerUrl}/{relativeUrl.Trim('/')}";

            // The headers are built anew on each call, so the client-time value matches this
            // request and not the moment the client was built.
            return new GeneralServerRequestBuilder(requestUrl, this, CreateRalvolioHeaders());
        }

        /// <summary>
        /// Gets the request builder for Jobs.
        /// </summary>
        public ITaskRequestBuilder Task
        {
            get => new TaskRequestBuilder($"{DotNetServerUrl}/tasks", this);
        }

        /// <summary>
        /// Gets the request builder for ComNormNotificationSecret.
        /// </summary>
        public IComNormNotificationSecretRequestBuilder ComNormNotificationSecret
        {
            get => new ComNormNotificationSecretRequestBuilder($"{DotNetServerUrl}/comnorm/notification-secrets", this);
        }

        /// <summary>
        /// Only PyServer requests carry these headers; the typed builders get none of them.
        /// </summary>
        private HeaderOption[] CreateRalvolioHeaders()
        {
            if (m_RalvolioHeaders is null)
            {
                // With no header data, only the current local time is sent, in round-trip "o"
                // format.
                return [
                    new HeaderOption("X-RALVOLIO-Client-Now", DateTimeOffset.Now.ToString("o")),
                ];
            }

            // A null UserName or Locale is passed on to HeaderOption as it is.
            var headers = new HeaderOption[]
            {
                new("X-RALVOLIO-Username", m_RalvolioHeaders.UserName),
                new("X-RALVOLIO-Is-Admin", m_RalvolioHeaders.IsAdmin.ToString()),
                new("X-RALVOLIO-Locale", m_RalvolioHeaders.Locale)
            };

            // Without a ClientNow value, no client-time header is sent at all in this branch,
            // unlike the null-headers branch.
            if (m_RalvolioHeaders.ClientNow != null)
            {
                var clientNowHeader = new HeaderOption("X-RALVOLIO-Client-Now", m_RalvolioHeaders.ClientNow.Value.ToString("o"));

                // This builds a new array with the header appended; the array above is not
                // changed.
                headers = [.. headers, clientNowHeader];
            }

            return headers;
        }
    }
}
