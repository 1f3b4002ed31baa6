/*
 * Holds one shared HttpClient per process and keeps its authentication between runs. GetHttpClient
 * reuses the current client unless a check found it unauthorized while a cookie file exists; then
 * it rebuilds the client and reloads the cookies. Cookies are saved as JSON under the environment
 * path, once when periodic saving starts and then every five minutes while the cookie file exists.
 * An SSO identifier file with text in it stops saved cookies from being loaded. Cookie and
 * identifier file reads and writes here are serialized on m_LockObject.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Text.Json;
using System.Timers;
using Ralvolio.Core;
using Strings = Ralvolio.Client.Translations.Strings;

namespace Ralvolio.Client {
    public sealed class HttpClientProvider : Disposable, IHttpClientProvider {
        public static HttpClientProvider Instance { get; } = new HttpClientProvider();

        /// <summary>
        /// Five-minute cookie-save timer; null while periodic saving is off.
        /// </summary>
        private Timer m_Timer = null;

        private readonly object m_LockObject = new object();
        /// <summary>
        /// These paths are set by GetHttpClient; before its first call they are null, and
        /// File.Exists returns false for null, so DoSavedCookiesExist and ReadSsoIdpIdentifier
        /// report nothing saved.
        /// </summary>
        private string m_RalvolioClientPath = null;
        private string m_CookieFilePath = null;
        private string m_SsoIdpIdentifierFilePath = null;
        private HttpClient m_HttpClient = null;

        private HttpClientProvider() { }

        private void EnsureRalvolioClientDirectoryIsCreated() {
            lock (this.m_LockObject) {
                if (!Directory.Exists(this.m_RalvolioClientPath)) {
                    _ = Directory.CreateDirectory(this.m_RalvolioClientPath);
                }
            }
        }

        /// <summary>
        /// Saves cookies only after a check confirms the session, so an unauthorized client does
        /// not overwrite a saved file. The check runs outside the lock. Exceptions are swallowed
        /// because this async void method has no caller to receive them.
        /// </summary>
        private async void SaveCookiesToFileAsync() {
            try {
                if (this.m_HttpClient == null) {
                    return;
                }
                if (!await this.m_HttpClient.IsAuthorizedAsync()) {
                    return;
                }
                this.EnsureRalvolioClientDirectoryIsCreated();
                lock (this.m_LockObject) {
                    using (FileStream fileStream = File.Create(this.m_CookieFilePath)) {
                        JsonSerializer.Serialize(fileStream, this.m_HttpClient.AuthorizationCookieCollection);
                    }
                    // Removing the identifier file makes the next GetHttpClient load these
                    // cookies, since it skips saved cookies while that file has text.
                    this.m_HttpClient.DeleteSsoIdpIdentifierFile();
                }
            } catch (System.Exception) { }
        }

        /// <summary>
        /// Timer callback: saves only while the file still exists, so after DeleteSavedCookies the
        /// ticks stop writing even though the timer keeps running.
        /// </summary>
        private void RenewSavedCookiesToFileAsync() {
            if (this.DoSavedCookiesExist()) {
                this.SaveCookiesToFileAsync();
            }
        }

        /// <summary>
        /// Returns null when there is no file or it cannot be read or parsed as a cookie
        /// collection.
        /// </summary>
        private CookieCollection GetCookiesFromFile() {
            try {
                lock (this.m_LockObject) {
                    if (!this.DoSavedCookiesExist()) {
                        return null;
                    }
                    using FileStream fileStream = File.OpenRead(this.m_CookieFilePath);
                    return JsonSerializer.Deserialize<CookieCollection>(fileStream);
                }
            } catch (System.Exception) {
                return null;
            }
        }

        /// <summary>
        /// Adds each saved cookie under the server URL, skipping any the container rejects. The
        /// result is the container's total count, which for the fresh container equals the cookies
        /// added; for example, a file of 3 cookies with 1 rejected still returns true.
        /// </summary>
        private bool AddSavedCookiesToHttpClientHandler(HttpClientHandler httpClientHandler, Uri applicationServerUrl) {
            CookieCollection cookieCollection = this.GetCookiesFromFile();
            if (cookieCollection != null) {
                foreach (Cookie cookie in cookieCollection) {
                    try {
                        httpClientHandler.CookieContainer.Add(applicationServerUrl, cookie);
                    } catch (CookieException) { }
                }
            }
            return httpClientHandler.CookieContainer.Count > 0;
        }
        
        public HttpClient GetHttpClient(string userName, string environmentPath, Uri applicationServerUrl) {
            if (applicationServerUrl == null) {
                throw new HttpRequestException(Strings.InvalidUrl, new ArgumentNullException(nameof(applicationServerUrl)));
			}
			if (environmentPath == null) {
				throw new HttpRequestException("Failed to provide a valid environment path.", new ArgumentNullException(nameof(environmentPath)));
			}
			if (String.IsNullOrWhiteSpace(environmentPath)) {
				throw new HttpRequestException("Failed to provide a valid environment path.", new ArgumentOutOfRangeException(nameof(environmentPath)));
			}

			if (this.m_HttpClient != null) {
                // Rebuild only when the server answered, a check said unauthorized (not merely
                // unchecked) and a cookie file exists, checked at the path from the previous call.
                // Otherwise the current client is returned and the new arguments, including a
                // different user or URL, are not used.
                bool mustRecreateHttpClient = this.m_HttpClient.LastServerAvailabilityStatus
                    && this.m_HttpClient.LastAuthorizationStatus != null
                    && !this.m_HttpClient.LastAuthorizationStatus.Value
                    && this.DoSavedCookiesExist();
                if (!mustRecreateHttpClient) {
                    return this.m_HttpClient;
                }
                this.DiscardHttpClient();
            }

            // For environment path E this gives E/Ralvolio.Client/RalvolioServerCookies.bin and
            // E/Ralvolio.Client/SsoIdpIdentifier.txt.
            this.m_RalvolioClientPath = Path.Combine(environmentPath, "Ralvolio.Client");
            this.m_CookieFilePath = Path.Combine(this.m_RalvolioClientPath, "RalvolioServerCookies.bin");
            this.m_SsoIdpIdentifierFilePath = Path.Combine(this.m_RalvolioClientPath, "SsoIdpIdentifier.txt");

            HttpClientHandler httpClientHandler = new HttpClientHandler() {
                CookieContainer = new CookieContainer(),
                UseCookies = true
            };
            // With an SSO identifier on file, saved cookies are neither loaded nor deleted;
            // without one, a cookie file that yields no usable cookie is deleted.
            if(String.IsNullOrEmpty(this.ReadSsoIdpIdentifier())) {
                if(!this.AddSavedCookiesToHttpClientHandler(httpClientHandler, applicationServerUrl)) {
                    this.DeleteSavedCookies();
                }
            }
            // Restricts connections to TLS 1.2.
            httpClientHandler.SslProtocols = SslProtocols.Tls12;
            this.m_HttpClient = new HttpClient(userName, applicationServerUrl, httpClientHandler, this.m_SsoIdpIdentifierFilePath);

            // Periodic saving starts here only when a cookie file already exists; otherwise a
            // caller must call StartPeriodicallySavingCookies.
            if (this.DoSavedCookiesExist()) {
                this.StartPeriodicallySavingCookies();
            }
            return this.m_HttpClient;
        }

        protected override void DoDispose() {
            this.m_Timer?.Stop();
            this.m_Timer?.Dispose();
            // Disposing the client also disposes its handler and cookie container.
            this.m_HttpClient?.Dispose();
        }

        /// <summary>
        /// Stops saving and drops the client, so the next GetHttpClient call builds a fresh one.
        /// </summary>
        public void DiscardHttpClient() {
            this.StopPeriodicallySavingCookies();
            this.m_HttpClient?.Dispose();
            this.m_HttpClient = null;
        }

        /// <summary>
        /// Stores the identifier after a check confirms the session. A null identifier writes an
        /// empty line, which ReadSsoIdpIdentifier returns as empty text, so saved cookies would
        /// still be loaded.
        /// </summary>
        public async void SaveSsoIdpIdentifierAsync() {
            try {
                if (this.m_HttpClient == null) {
                    return;
                }
                if (!await this.m_HttpClient.IsAuthorizedAsync()) {
                    return;
                }
                this.EnsureRalvolioClientDirectoryIsCreated();
                lock (m_LockObject) {
                    using StreamWriter streamWriter = new StreamWriter(this.m_SsoIdpIdentifierFilePath);
                    streamWriter.WriteLine(this.m_HttpClient.SsoIdentityProviderIdentifier);
                }
            } catch (System.Exception) { }
        }

        /// <summary>
        /// Returns only the first line; null when the file is absent or cannot be read.
        /// </summary>
        public string ReadSsoIdpIdentifier() {
            if(!File.Exists(this.m_SsoIdpIdentifierFilePath)) {
                return null;
            }
            try {
                lock (this.m_LockObject) {
                    using StreamReader streamReader = new StreamReader(this.m_SsoIdpIdentifierFilePath);
                    return streamReader.ReadLine();
                }
            } catch (System.Exception) {
                return null;
            }
        }

        /// <summary>
        /// Saves at once on each call, but creates the timer only the first time until it is
        /// stopped.
        /// </summary>
        public void StartPeriodicallySavingCookies() {
            this.SaveCookiesToFileAsync();
            if (this.m_Timer != null) {
                return;
            }
            this.m_Timer = new Timer(TimeSpan.FromMinutes(5).TotalMilliseconds);
            this.m_Timer.Elapsed += (x, e) => this.RenewSavedCookiesToFileAsync();
            this.m_Timer.Start();
        }

        public void StopPeriodicallySavingCookies() {
            this.m_Timer?.Stop();
            this.m_Timer?.Dispose();
            this.m_Timer = null;
        }

        public bool DoSavedCookiesExist() {
            return File.Exists(this.m_CookieFilePath);
        }

        /// <summary>
        /// File.Delete ignores a missing file; other errors, including a null path before the first
        /// GetHttpClient, are swallowed.
        /// </summary>
        public void DeleteSavedCookies() {
            try {
                lock (this.m_LockObject) {
                    File.Delete(this.m_CookieFilePath);
                }
            } catch (System.Exception) { }
        }
    }
}
