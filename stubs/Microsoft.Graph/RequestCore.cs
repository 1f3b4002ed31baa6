// Stand-in for the request core of the Microsoft Graph client library, which the served
// Microsoft.Graph.Core versions no longer hold: only the members that Ralvolio.Client calls,
// sending over System.Net.Http and reading and writing JSON with System.Text.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    [Flags]
    public enum FeatureFlag
    {
        None = 0,
        AuthHandler = 0x00000001
    }

    public enum HttpMethods
    {
        GET,
        POST,
        PUT,
        DELETE
    }

    /// <summary>
    /// A name and value that a request carries as a header or in its query.
    /// </summary>
    public abstract class Option
    {
        protected Option(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
    }

    public class HeaderOption : Option
    {
        public HeaderOption(string name, string value) : base(name, value) { }
    }

    public class QueryOption : Option
    {
        public QueryOption(string name, string value) : base(name, value) { }
    }

    /// <summary>
    /// Raised for a non-success answer (StatusCode and RawResponseBody set) or, with the failure as
    /// InnerException, when the request could not be sent.
    /// </summary>
    public class ServiceException : Exception
    {
        public ServiceException(string message, HttpStatusCode statusCode, string rawResponseBody, Exception innerException = null)
            : base(message, innerException)
        {
            StatusCode = statusCode;
            RawResponseBody = rawResponseBody;
        }

        public HttpStatusCode StatusCode { get; }
        public string RawResponseBody { get; }
    }

    /// <summary>
    /// The answer of SendAsyncWithGraphResponse.
    /// </summary>
    public class GraphResponse : IDisposable
    {
        private readonly HttpResponseMessage m_ResponseMessage;

        public GraphResponse(HttpResponseMessage responseMessage)
        {
            m_ResponseMessage = responseMessage;
        }

        public HttpContent Content => m_ResponseMessage.Content;
        public HttpStatusCode StatusCode => m_ResponseMessage.StatusCode;

        public void Dispose() => m_ResponseMessage.Dispose();
    }

    public interface IBaseClient
    {
        string BaseUrl { get; }
        HttpClient HttpClient { get; }
    }

    /// <summary>
    /// Holds the service's base URL and the HttpClient (with its cookies) that every request goes
    /// through.
    /// </summary>
    public class BaseClient : IBaseClient
    {
        public BaseClient(string baseUrl, HttpClient httpClient)
        {
            // The library's BaseClient rejects a null or empty base URL with a ServiceException.
            // This stub instead keeps a null URL as null and accepts an empty one.
            BaseUrl = baseUrl?.TrimEnd('/');
            HttpClient = httpClient;
        }

        public string BaseUrl { get; }
        public HttpClient HttpClient { get; }
    }

    public interface IBaseRequestBuilder
    {
        IBaseClient Client { get; }
        string RequestUrl { get; }
        string AppendSegmentToRequestUrl(string urlSegment);
    }

    public class BaseRequestBuilder : IBaseRequestBuilder
    {
        public BaseRequestBuilder(string requestUrl, IBaseClient client)
        {
            RequestUrl = requestUrl;
            Client = client;
        }

        public IBaseClient Client { get; }
        public string RequestUrl { get; }

        public string AppendSegmentToRequestUrl(string urlSegment) => $"{RequestUrl}/{urlSegment}";
    }

    public interface IBaseRequest
    {
        string RequestUrl { get; }
        HttpMethods Method { get; set; }
        string ContentType { get; set; }
    }

    /// <summary>
    /// One request to RequestUrl with its query and header options, method and body.
    /// </summary>
    public class BaseRequest : IBaseRequest
    {
        private static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        private readonly IBaseClient m_Client;
        private readonly List<Option> m_Options;

        public BaseRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options = null)
        {
            RequestUrl = requestUrl;
            m_Client = client;
            m_Options = options?.ToList() ?? new List<Option>();
        }

        public string RequestUrl { get; }
        public HttpMethods Method { get; set; } = HttpMethods.GET;
        public string ContentType { get; set; }

        public async Task SendAsync(object serializableObject, CancellationToken cancellationToken, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead)
        {
            using var response = await SendRequestAsync(serializableObject, cancellationToken, completionOption).ConfigureAwait(false);
        }

        /// <summary>
        /// An empty answer gives default(T).
        /// </summary>
        public async Task<T> SendAsync<T>(object serializableObject, CancellationToken cancellationToken, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead)
        {
            using var response = await SendRequestAsync(serializableObject, cancellationToken, completionOption).ConfigureAwait(false);
            string body = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            return string.IsNullOrEmpty(body) ? default : JsonSerializer.Deserialize<T>(body, s_JsonOptions);
        }

        public async Task<GraphResponse> SendAsyncWithGraphResponse(object serializableObject, CancellationToken cancellationToken, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead)
        {
            return new GraphResponse(await SendRequestAsync(serializableObject, cancellationToken, completionOption).ConfigureAwait(false));
        }

        private async Task<HttpResponseMessage> SendRequestAsync(object serializableObject, CancellationToken cancellationToken, HttpCompletionOption completionOption)
        {
            var request = new HttpRequestMessage(new HttpMethod(Method.ToString()), BuildRequestUrl());
            foreach (var header in m_Options.OfType<HeaderOption>())
            {
                request.Headers.TryAddWithoutValidation(header.Name, header.Value);
            }
            if (serializableObject != null)
            {
                // A string is sent as it is, any other object as JSON.
                string body = serializableObject as string ?? JsonSerializer.Serialize(serializableObject, s_JsonOptions);
                request.Content = new StringContent(body, Encoding.UTF8, ContentType ?? "application/json");
            }

            HttpResponseMessage response;
            try
            {
                // The request goes straight through the client's HttpClient. No authentication
                // step runs and no SDK version header is added, unlike the library's request
                // pipeline.
                response = await m_Client.HttpClient.SendAsync(request, completionOption, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new ServiceException("An error occurred sending the request.", 0, null, exception);
            }

            if (!response.IsSuccessStatusCode)
            {
                string rawResponseBody = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                response.Dispose();
                throw new ServiceException($"Code: {(int)response.StatusCode} ({response.StatusCode})", response.StatusCode, rawResponseBody);
            }
            return response;
        }

        private string BuildRequestUrl()
        {
            var query = m_Options.OfType<QueryOption>().Select(option => $"{Uri.EscapeDataString(option.Name)}={Uri.EscapeDataString(option.Value ?? "")}").ToList();
            if (query.Count == 0)
            {
                return RequestUrl;
            }
            // A query already in RequestUrl stays there, and the options follow it after "&". The
            // library's BaseRequest instead moves such a query into its query options when the
            // request is built.
            return RequestUrl + (RequestUrl.Contains('?') ? "&" : "?") + string.Join("&", query);
        }
    }
}
