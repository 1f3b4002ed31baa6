/*
 * Request and builder types that plug into the Microsoft Graph SDK's request pipeline to call
 * application-server endpoints. Each builder holds a URL and an IBaseClient and hands both to a
 * new request; the calendar builder extends the URL with an event id segment for update and
 * delete. Each request sets its HTTP method just before sending through the base class, and
 * overloads without a token pass CancellationToken.None.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ralvolio.Common.Models;
using Microsoft.Graph;

namespace Ralvolio.Client {
    public class ApplicationServerInfoRequest : BaseRequest, IApplicationServerInfoRequest {
        public ApplicationServerInfoRequest(string requestUrl, IBaseClient client) : base(requestUrl, client, null) {}

		public Task<ServerInfoResult> GetAsync() { 
			return this.GetAsync(CancellationToken.None);
		}
        
        public async Task<ServerInfoResult> GetAsync(CancellationToken cancellationToken) {
            this.Method = HttpMethods.GET;
            // Waits for the full body, then deserializes it as ServerInfoResult; this request
            // carries no options.
            return await this.SendAsync<ServerInfoResult>(null, cancellationToken, HttpCompletionOption.ResponseContentRead).ConfigureAwait(continueOnCapturedContext: false);
        }
    }
    
    public class ApplicationServerInfoRequestBuilder : BaseRequestBuilder, IApplicationServerInfoRequestBuilder {
        public ApplicationServerInfoRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) {}
        
        public IApplicationServerInfoRequest Request() {
            return new ApplicationServerInfoRequest(this.RequestUrl, this.Client);
        }
    }
    
    public class CalendarCreateEventRequest : BaseRequest, ICalendarCreateEventRequest {
        public CalendarCreateEventRequest(string requestUrl, IBaseClient client, System.Collections.Generic.IEnumerable<Option> options) : base(requestUrl, client, options) {}

		public Task<string> PostAsync(RalvolioEvent ralvolioEvent) {
			return this.PostAsync(ralvolioEvent, CancellationToken.None);
		}
        
        /// <summary>
        /// Sends the event as JSON and returns the raw response text rather than a typed object.
        /// </summary>
        public async Task<string> PostAsync(RalvolioEvent ralvolioEvent, CancellationToken cancellationToken) {
            this.Method = HttpMethods.POST;
            this.ContentType = "application/json";

            try {
                // The using disposes the Graph response once its body has been read.
                using var response = await this.SendAsyncWithGraphResponse(ralvolioEvent, cancellationToken, HttpCompletionOption.ResponseContentRead).ConfigureAwait(false);
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            } catch (Microsoft.Graph.ServiceException e) {
                if (e.InnerException != null) {
                    throw new SendRequestException(e);
                }

                throw new ResponseException(e.Message, e.RawResponseBody);
            }
        }
    }
    
    public class CalendarCreateEventRequestBuilder : BaseRequestBuilder, ICalendarCreateEventRequestBuilder {
        public CalendarCreateEventRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) {}
        
        public ICalendarCreateEventRequest Request(System.Collections.Generic.IEnumerable<Option> options) {
            return new CalendarCreateEventRequest(this.RequestUrl, this.Client, options);
        }
    }
    
    public class CalendarDeleteEventRequest : BaseRequest, ICalendarDeleteEventRequest {
        public CalendarDeleteEventRequest(string requestUrl, IBaseClient client, System.Collections.Generic.IEnumerable<Option> options) : base(requestUrl, client, options) {}

		public Task DeleteAsync() {
			return this.DeleteAsync(CancellationToken.None);
		}

		public async Task DeleteAsync(CancellationToken cancellationToken) {
            this.Method = HttpMethods.DELETE;
            // Nothing is returned; errors surface as exceptions from the base SendAsync.
            await this.SendAsync(null, cancellationToken, HttpCompletionOption.ResponseContentRead).ConfigureAwait(continueOnCapturedContext: false);
        }
    }
    
    public class CalendarDeleteEventRequestBuilder : BaseRequestBuilder, ICalendarDeleteEventRequestBuilder {
        public CalendarDeleteEventRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) {}
        
        public ICalendarDeleteEventRequest Request(System.Collections.Generic.IEnumerable<Option> options) {
            return new CalendarDeleteEventRequest(this.RequestUrl, this.Client, options);
        }
    }
    
    public class CalendarRequestBuilder : BaseRequestBuilder, ICalendarRequestBuilder {
        public CalendarRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) {}
        
        /// <summary>
        /// Returns a new builder on each access, using this builder's URL unchanged.
        /// </summary>
        public ICalendarCreateEventRequestBuilder CreateEvent {
            get {
                return new CalendarCreateEventRequestBuilder(this.RequestUrl, this.Client);
            }
        }
      
        public ICalendarUpdateEventRequestBuilder UpdateEvent(string eventId)
        {
            // The event id becomes one more path segment of the request URL.
            return new CalendarUpdateEventRequestBuilder(this.AppendSegmentToRequestUrl(eventId), this.Client);
        }
      
        public ICalendarDeleteEventRequestBuilder DeleteEvent(string eventId)
        {
            return new CalendarDeleteEventRequestBuilder(this.AppendSegmentToRequestUrl(eventId), this.Client);
        }
    }
}
