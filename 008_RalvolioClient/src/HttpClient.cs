/*
 * Wraps the framework HttpClient for one user and one application server, handling sign-in,
 * sign-out, authorization checks and server metadata. Authentication rests on cookies in the
 * supplied handler's container: the login calls leave the server's cookies there,
 * SetUserAuthenticationCookieAsync injects one, and a failed logout expires them locally.
 * IsAuthorizedAsync is the one place that updates the cached status properties, and a timer calls
 * it every 30 seconds. Most public calls wrap any failure, including their own
 * HttpResponseException, in HttpRequestException so callers catch a single type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Ralvolio.Client.Translations;
using Cookie = System.Net.Cookie;

namespace Ralvolio.Client {
    public class HttpClient : System.Net.Http.HttpClient, IHttpClient {
        private readonly System.Timers.Timer m_CheckAuthorizationTimer;
        /// <summary>
        /// Kept so the cookie container can be read and changed; the base class owns the handler
        /// and disposes it with the client because disposeHandler is true.
        /// </summary>
        private readonly HttpClientHandler m_HttpClientHandler;
        /// <summary>
        /// Path of the SSO identifier file that logout deletes; when null or empty, deletion is
        /// skipped.
        /// </summary>
        private readonly string m_SsoIdpIdentifierFilePath;

        /// <summary>
        /// Only the cookies the container would send to BaseAddress; cookies for other hosts or
        /// paths are not listed.
        /// </summary>
        public CookieCollection AuthorizationCookieCollection => this.m_HttpClientHandler.CookieContainer.GetCookies(this.BaseAddress);
        public string UserName { get; }
        public string Url => this.BaseAddress.AbsoluteUri;
        /// <summary>
        /// Null until the first authorization check ends; the provider treats null as not yet
        /// checked and false as checked and refused.
        /// </summary>
        public bool? LastAuthorizationStatus { get; private set; }
        /// <summary>
        /// True when the last IsAuthorizedAsync got any answer from the server, false when it
        /// threw; starts as false.
        /// </summary>
        public bool LastServerAvailabilityStatus { get; private set; }
        public bool UserCanLive { get; private set; }
        /// <summary>
        /// Null when the server sent no idpIdentifier or an empty one.
        /// </summary>
        public string SsoIdentityProviderIdentifier { get; private set; }
        
        internal HttpClient(string userName, Uri applicationServerUrl, HttpClientHandler httpClientHandler, string ssoIdpIdentifierFilePath) : base(httpClientHandler, disposeHandler: true) {
            this.m_HttpClientHandler = httpClientHandler;
            this.m_SsoIdpIdentifierFilePath = ssoIdpIdentifierFilePath;
            this.UserName = userName;

            try {
                // Setting BaseAddress throws ArgumentException for a relative URI, which is turned
                // into HttpInvalidUrlException here.
                this.BaseAddress = applicationServerUrl;
            } catch(ArgumentException exception) {
                throw new HttpInvalidUrlException(exception.Message);
            }

            // TryParseAdd adds nothing and raises no error if the value with this user name does
            // not parse.
            this.DefaultRequestHeaders.UserAgent.TryParseAdd($"Ralvolio.Client/User-{userName}");
            // Sent on every request; the flag is formatted as lowercase hexadecimal.
            this.DefaultRequestHeaders.Add("FeatureFlag", Microsoft.Graph.FeatureFlag.AuthHandler.ToString("x"));

            // Polls authorization every 30 seconds from construction, so the status properties and
            // UserCanLive stay current without the caller asking.
            this.m_CheckAuthorizationTimer = new System.Timers.Timer(TimeSpan.FromSeconds(30).TotalMilliseconds);
            // Each tick starts a check and returns at once without waiting for it to finish.
            this.m_CheckAuthorizationTimer.Elapsed += (x, e) => this.CheckAuthorizationStatusAsync();
            this.m_CheckAuthorizationTimer.Start();
        }

        /// <summary>
        /// The result is discarded and every exception swallowed, because an async void method has
        /// no caller to observe errors; IsAuthorizedAsync has already updated the status properties
        /// in its own catch.
        /// </summary>
        private async void CheckAuthorizationStatusAsync() {
            try {
                _ = await this.IsAuthorizedAsync().ConfigureAwait(false);
            } catch(System.Exception) { }
        }

        /// <summary>
        /// Expires a cookie locally by backdating it one day and flagging it expired, so the
        /// container stops sending it; nothing is sent to the server.
        /// </summary>
        private void InvalidateAuthorizationCookie(Cookie cookie) {
            cookie.Expires = DateTime.Now.Subtract(TimeSpan.FromDays(1));
            cookie.Expired = true;
        }

        /// <summary>
        /// Expires every cookie that applies to BaseAddress and records the user as unauthorized
        /// without asking the server.
        /// </summary>
        private void InvalidateAuthorizationCookies() {
            foreach (Cookie cookie in this.AuthorizationCookieCollection) {
                this.InvalidateAuthorizationCookie(cookie);
            }
            this.LastAuthorizationStatus = false;
        }

        /// <summary>
        /// Parses the body as JSON and converts one top-level property to T. Any failure
        /// (unreadable body, JSON that is not an object, missing property, wrong type) yields
        /// default, so a missing boolean flag reads as false and a missing string as null.
        /// GetProperty is case-sensitive, so "loggedIn" and "loggedin" are different names. Callers
        /// read the same response several times; GetAsync and PostAsync buffer the body by default,
        /// so each read sees the full text.
        /// </summary>
        private async Task<T> GetValueFromResponseJsonPropertyAsync<T>(HttpResponseMessage authRequestResponse, string propertyName) {
            try {
                var stringContent = await authRequestResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                var element = JsonSerializer.Deserialize<JsonElement>(stringContent).GetProperty(propertyName);
                return JsonSerializer.Deserialize<T>(element);
            } catch(System.Exception) {
                return default;
            }
        }

        /// <summary>
        /// Returns the meta body as raw text; a non-success status or any other failure surfaces as
        /// HttpRequestException whose inner exception holds the details.
        /// </summary>
        private async Task<string> GetServerMetaInfoAsync() {
            try {
                var response = await this.GetAsync(this.CombineBaseAddress(RelativeEndPointUrls.ServerMetaInfo)).ConfigureAwait(false);
                if(!response.IsSuccessStatusCode) {
                    throw new HttpResponseException(Strings.RetrievingServerVersionFailed, response);
                }
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            } catch (System.Exception exception) {
                throw new HttpRequestException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Signs the device in with the company password; the handler stores whatever cookies the
        /// response sets. Success needs both a success status and a true "success" property, so a
        /// 200 answer without that property still fails. A null password is sent as an empty field.
        /// </summary>
        public async Task AcquireCompanyLoginAuthenticationCookieAsync(string hashedCompanyPassword) {
            try {
                var companyLoginForm = new Dictionary<string, string>() { { "password", hashedCompanyPassword ?? "" } };
                var response = await this.PostAsync(this.CombineBaseAddress(RelativeEndPointUrls.CompanyLogin), new FormUrlEncodedContent(companyLoginForm)).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) {
                    throw new HttpResponseException(Strings.CompanySignInFailure, response);
                }
                var success = await this.GetValueFromResponseJsonPropertyAsync<bool>(response, "success").ConfigureAwait(false);
                if(!success) {
                    throw new HttpResponseException(Strings.CompanySignInFailure, response);
                }
            } catch (System.Exception exception) {
                throw new HttpRequestException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Signs the user in under the stored UserName, always asking the server to remember the
        /// session. Success needs a success status and a true "loggedIn" property.
        /// </summary>
        public async Task AcquireUserLoginAuthenticationCookieAsync(string hashedPassword) {
            try {
                var userLoginForm = new Dictionary<string, string>() { { "user", this.UserName ?? "" }, { "pass", hashedPassword ?? "" }, { "remember", "true" } };
                var response = await this.PostAsync(this.CombineBaseAddress(RelativeEndPointUrls.UserLogin), new FormUrlEncodedContent(userLoginForm)).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) {
                    throw new HttpResponseException(Strings.UserSignInFailure, response);
                }
                var success = await this.GetValueFromResponseJsonPropertyAsync<bool>(response, "loggedIn").ConfigureAwait(false);
                if (!success) {
                    throw new HttpResponseException(Strings.UserSignInFailure, response);
                }
            } catch (System.Exception exception) {
                throw new HttpRequestException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Replaces the session cookie: cookies for BaseAddress with the same name, compared
        /// ignoring case, are expired before the new one is added, then the status is refreshed.
        /// Errors from that refresh reach the caller as the HttpRequestException IsAuthorizedAsync
        /// throws.
        /// </summary>
        public async Task SetUserAuthenticationCookieAsync(Cookie newAuthenticationCookie) {
            foreach (Cookie cookie in this.AuthorizationCookieCollection) {
                if (cookie.Name.Equals(newAuthenticationCookie.Name, StringComparison.OrdinalIgnoreCase)) {
                    this.InvalidateAuthorizationCookie(cookie);
                }
            }
            this.m_HttpClientHandler.CookieContainer.Add(newAuthenticationCookie);
            _ = await this.IsAuthorizedAsync();
        }

        /// <summary>
        /// POSTs without a body and returns the response text as it is, with no JSON parsing.
        /// </summary>
        public async Task<string> AcquireUseOnceTokenAsync() {
            try {
                HttpResponseMessage authResponse = await this.PostAsync(this.CombineBaseAddress(RelativeEndPointUrls.UseOnceToken), null).ConfigureAwait(false);
                if (!authResponse.IsSuccessStatusCode) {
                    throw new HttpResponseException(Strings.UseOnceTokenAcquirationFailed, authResponse);
                }
                return await authResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
            } catch (System.Exception exception) {
                throw new HttpRequestException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Returns the raw body of the database info endpoint as a string.
        /// </summary>
        public async Task<string> GetDatabaseIdentifierAsync() {
            try {
                var authResponse = await this.GetAsync(this.CombineBaseAddress(RelativeEndPointUrls.DatabaseIdentifier)).ConfigureAwait(false);
                if(!authResponse.IsSuccessStatusCode) {
                    throw new HttpResponseException(Strings.RetrievingDatabaseIdentifierFailed, authResponse);
                }
                return await authResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
            } catch (System.Exception exception) {
                throw new HttpRequestException(exception.Message, exception);
            }
        }
        
        /// <summary>
        /// Reads SERVER_ENV_INFO.BUILD_VERSION from the meta JSON. A failed request throws
        /// HttpRequestException, but a body that does not parse or lacks either property gives an
        /// empty string.
        /// </summary>
        public async Task<string> GetServerVersionAsync() {
            var meta = await this.GetServerMetaInfoAsync();
            try {
                var document = JsonSerializer.Deserialize<JsonElement>(meta);
                var environment = document.GetProperty("SERVER_ENV_INFO");
                var version = environment.GetProperty("BUILD_VERSION");
                return version.ToString();
            } catch (System.Exception) {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same as GetServerVersionAsync but reads BINARY_ENV_INFO.BUILD_VERSION; each call
        /// requests the meta info again.
        /// </summary>
        public async Task<string> GetServerBinaryVersionAsync() {
            var meta = await this.GetServerMetaInfoAsync();
            try {
                var document = JsonSerializer.Deserialize<JsonElement>(meta);
                var environment = document.GetProperty("BINARY_ENV_INFO");
                var version = environment.GetProperty("BUILD_VERSION");
                return version.ToString();
            } catch (System.Exception) {
                return string.Empty;
            }
        }

        /// <summary>
        /// Asks the server to end the session. If the request throws or returns a non-success
        /// status, cookies are expired locally instead; on success the local cookies are left as
        /// the response set them. Request errors are not rethrown, and the SSO identifier file is
        /// deleted either way.
        /// </summary>
        public async Task LogoutAsync() {
            try {
                var response = await this.GetAsync(this.CombineBaseAddress(RelativeEndPointUrls.Logout)).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) {
                    this.InvalidateAuthorizationCookies();
                }
            } catch (System.Exception) {
                this.InvalidateAuthorizationCookies();
            }
            this.DeleteSsoIdpIdentifierFile();
        }

        /// <summary>
        /// A non-success status and a missing flag both mean not required; only a failed request
        /// throws.
        /// </summary>
        public async Task<bool> IsCompanyLoginRequiredAsync() {
            try {
                HttpResponseMessage response = await this.GetAsync(this.CombineBaseAddress(RelativeEndPointUrls.LoginRequirements)).ConfigureAwait(false);
                if(!response.IsSuccessStatusCode) {
                    return false;
                }
                return await this.GetValueFromResponseJsonPropertyAsync<bool>(response, "companyLoginRequired").ConfigureAwait(false);
            } catch (System.Exception exception) {
                throw new HttpRequestException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Same request as IsCompanyLoginRequiredAsync but reads userLoginRequired; the two checks
        /// each call the endpoint separately.
        /// </summary>
        public async Task<bool> IsUserLoginRequiredAsync() {
            try {
                HttpResponseMessage response = await this.GetAsync(this.CombineBaseAddress(RelativeEndPointUrls.LoginRequirements)).ConfigureAwait(false);
                if(!response.IsSuccessStatusCode) {
                    return false;
                }
                return await this.GetValueFromResponseJsonPropertyAsync<bool>(response, "userLoginRequired").ConfigureAwait(false);
            } catch (System.Exception exception) {
                throw new HttpRequestException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Asks the server about the current session and updates the cached status. A non-success
        /// status means unauthorized and leaves SsoIdentityProviderIdentifier and UserCanLive
        /// unchanged. Any exception, including a user mismatch, sets both status properties to
        /// false and is rethrown as HttpRequestException.
        /// </summary>
        public async Task<bool> IsAuthorizedAsync() {
            try {
                HttpResponseMessage response = await this.GetAsync(this.CombineBaseAddress(RelativeEndPointUrls.AuthenticationInfo)).ConfigureAwait(false);
                // Any answer, even an error status, counts as the server being reachable.
                this.LastServerAvailabilityStatus = true;
                if(!response.IsSuccessStatusCode) { 
                    this.LastAuthorizationStatus = false; 
                } else { 
                    this.LastAuthorizationStatus = await this.GetValueFromResponseJsonPropertyAsync<bool>(response, "loggedin").ConfigureAwait(false);
                    if(this.LastAuthorizationStatus.Value) {
                        string authorizedUser = await this.GetValueFromResponseJsonPropertyAsync<string>(response, "USR_NAME").ConfigureAwait(false);
                        // Compared ignoring case, so "JDOE" from the server matches UserName
                        // "jdoe"; a missing USR_NAME becomes empty text and fails against any
                        // non-empty UserName.
                        if(!(authorizedUser ?? "").Equals(this.UserName, StringComparison.OrdinalIgnoreCase)) {
                            throw new HttpResponseException(Strings.UserMismatchFailure, response);
                        }
                    }
					// This and CAN_LIVE are read whether or not loggedin is true, so an
					// unauthorized answer with a success status still updates them.
					string ssoIdpIdentifier = await this.GetValueFromResponseJsonPropertyAsync<string>(response, "idpIdentifier").ConfigureAwait(false);
					this.SsoIdentityProviderIdentifier = ssoIdpIdentifier == "" ? null : ssoIdpIdentifier;
                    this.UserCanLive = await this.GetValueFromResponseJsonPropertyAsync<bool>(response, "CAN_LIVE").ConfigureAwait(false);
                }
                return this.LastAuthorizationStatus.Value;
            } catch (System.Exception exception) {
                this.LastServerAvailabilityStatus = false;
                this.LastAuthorizationStatus = false;
                throw new HttpRequestException(exception.Message, exception);
            }
        }

        public void DeleteSsoIdpIdentifierFile() {
            // File.Delete does nothing for a missing file; other errors, such as a locked file,
            // are ignored.
            if(!String.IsNullOrEmpty(this.m_SsoIdpIdentifierFilePath)) {
                try {
                    File.Delete(this.m_SsoIdpIdentifierFilePath);
                } catch (System.Exception) {
                    return;
                }
            }
        }
        
        public Uri CombineBaseAddress(Uri uri) {
            // Joins as strings rather than by Uri resolution so a path in the base address is
            // kept.
            return this.BaseAddress.Combine(uri);
        }
    }
}
