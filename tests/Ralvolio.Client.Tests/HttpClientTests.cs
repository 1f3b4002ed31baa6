/*
 * Exercises the process-wide HttpClientProvider, and the client it hands out, against the shared
 * server. The tests cover argument checks and client reuse, saving cookies and loading them again
 * from the environment folder, and the SSO identifier. They also cover the two-step
 * company-then-user sign-in, a session cookie obtained outside the client, an unreachable server,
 * and server facts. Each test relies on the base class discarding the provider's client, so it
 * starts signed out. One test starts a second server from a stripped-down data file.
 */
using System.Net;
using Ralvolio.Tests;

namespace Ralvolio.Client.Tests
{
    public class HttpClientTests : ClientTestBase
    {
        public HttpClientTests(RalvolioServerProcess server) : base(server) { }

        /// <summary>
        /// The file where the provider is expected to save cookies, under this test's own
        /// environment folder.
        /// </summary>
        string CookieFile => Path.Combine(m_Environment, "Ralvolio.Client", "RalvolioServerCookies.bin");

        // The provider holds the file open while it writes it.
        string SavedCookies()
        {
            // An IOException while the provider holds the file counts as no cookies yet, so
            // WaitFor simply polls again.
            try { return File.ReadAllText(CookieFile); }
            catch (IOException) { return ""; }
        }

        [Fact]
        public void ProviderChecksItsArgumentsAndReusesItsClient()
        {
            // Each bad argument surfaces as an HttpRequestException with the argument exception
            // inside it: a null URL, a null environment, and a whitespace-only environment.
            Assert.IsType<ArgumentNullException>(Assert.Throws<HttpRequestException>(() =>
                HttpClientProvider.Instance.GetHttpClient("anna", m_Environment, null)).InnerException);
            Assert.IsType<ArgumentNullException>(Assert.Throws<HttpRequestException>(() =>
                HttpClientProvider.Instance.GetHttpClient("anna", null, new Uri(m_Server.Url))).InnerException);
            Assert.IsType<ArgumentOutOfRangeException>(Assert.Throws<HttpRequestException>(() =>
                HttpClientProvider.Instance.GetHttpClient("anna", " ", new Uri(m_Server.Url))).InnerException);

            // A second call for the same user returns the same instance, and the reported URL
            // gains a trailing slash.
            var client = GetClient("anna");
            Assert.Same(client, GetClient("anna"));
            Assert.Equal(m_Server.Url + "/", client.Url);
        }

        [Fact]
        public async Task CookiesAreSavedWhileSignedInAndLoadedByALaterClient()
        {
            var provider = HttpClientProvider.Instance;
            var client = GetClient("anna");
            // Saving before sign-in writes nothing, so no saved cookies exist even after half a
            // second.
            provider.StartPeriodicallySavingCookies();
            Thread.Sleep(500);
            Assert.False(provider.DoSavedCookiesExist());

            await SignInAsync(client, "anna-secret");
            // Started again after sign-in, saving eventually puts the session cookie into the
            // file.
            provider.StartPeriodicallySavingCookies();
            WaitFor(() => SavedCookies().Contains("JSESSIONID"));

            // The later client saves again on its own; wait for that save before deleting the file.
            File.SetLastWriteTimeUtc(CookieFile, DateTime.UnixEpoch);
            provider.DiscardHttpClient();
            var later = GetClient("anna");
            Assert.NotSame(client, later);
            WaitFor(() => File.GetLastWriteTimeUtc(CookieFile) > DateTime.UnixEpoch);
            // The later client never signs in, so it can be authorized only through the cookie it
            // loaded from the file.
            Assert.Contains(later.AuthorizationCookieCollection, cookie => cookie.Name == "JSESSIONID");
            Assert.True(await later.IsAuthorizedAsync());

            // Once the file is deleted, a fresh client has nothing to load and is not authorized.
            provider.DeleteSavedCookies();
            Assert.False(provider.DoSavedCookiesExist());
            provider.DiscardHttpClient();
            Assert.False(await GetClient("anna").IsAuthorizedAsync());
        }

        [Fact]
        public async Task SsoIdentifierIsSavedWhileSignedIn()
        {
            var provider = HttpClientProvider.Instance;
            var client = await SignedInClientAsync("bob");
            // The identifier is saved only on request, and that call is not awaited, so the test
            // polls until the identifier appears; logging out clears it again.
            Assert.Null(provider.ReadSsoIdpIdentifier());
            provider.SaveSsoIdpIdentifierAsync();
            WaitFor(() => provider.ReadSsoIdpIdentifier() != null);
            Assert.Equal("corporate-idp", provider.ReadSsoIdpIdentifier());
            Assert.Equal("corporate-idp", client.SsoIdentityProviderIdentifier);

            await client.LogoutAsync();
            Assert.Null(provider.ReadSsoIdpIdentifier());
        }

        [Fact]
        public async Task SignInWithCompanyAndUserPasswords()
        {
            var client = GetClient("anna");
            Assert.True(await client.IsCompanyLoginRequiredAsync());
            Assert.True(await client.IsUserLoginRequiredAsync());
            // Asking whether the logins are required leaves LastAuthorizationStatus unset.
            Assert.Null(client.LastAuthorizationStatus);

            // A wrong company password throws, and even the correct user password is refused until
            // the company step has succeeded.
            await Assert.ThrowsAsync<HttpRequestException>(() => client.AcquireCompanyLoginAuthenticationCookieAsync("wrong"));
            await Assert.ThrowsAsync<HttpRequestException>(() => client.AcquireUserLoginAuthenticationCookieAsync("anna-secret"));
            await client.AcquireCompanyLoginAuthenticationCookieAsync("company-secret");
            Assert.False(await client.IsCompanyLoginRequiredAsync());
            await Assert.ThrowsAsync<HttpRequestException>(() => client.AcquireUserLoginAuthenticationCookieAsync("wrong"));
            // A refused user password still leaves the server marked as reachable.
            Assert.False(await client.IsAuthorizedAsync());
            Assert.True(client.LastServerAvailabilityStatus);

            await client.AcquireUserLoginAuthenticationCookieAsync("anna-secret");
            Assert.False(await client.IsUserLoginRequiredAsync());
            Assert.True(await client.IsAuthorizedAsync());
            Assert.True(client.LastAuthorizationStatus);
            Assert.True(client.UserCanLive);
            Assert.Null(client.SsoIdentityProviderIdentifier);

            await client.LogoutAsync();
            Assert.False(await client.IsAuthorizedAsync());
            Assert.True(await client.IsUserLoginRequiredAsync());
        }

        /// <summary>
        /// Signs in outside the client, as the web sign-in does, and gives back the session cookie.
        /// </summary>
        async Task<Cookie> SessionCookieOfAsync(string user)
        {
            // Uses a plain System.Net.Http.HttpClient with its own cookie container. It posts the
            // company password, then the user name and password, as form fields, and reads the
            // session cookie from the container for the server URL.
            var cookies = new CookieContainer();
            using var browser = new System.Net.Http.HttpClient(new HttpClientHandler { CookieContainer = cookies });
            await browser.PostAsync(m_Server.Url + "/rest/auth/device", new FormUrlEncodedContent(new Dictionary<string, string> { ["password"] = "company-secret" }));
            await browser.PostAsync(m_Server.Url + "/rest/auth/login", new FormUrlEncodedContent(new Dictionary<string, string> { ["user"] = user, ["pass"] = user + "-secret" }));
            return cookies.GetCookies(new Uri(m_Server.Url))["JSESSIONID"];
        }

        [Fact]
        public async Task HandedSessionCookieSignsInOnlyItsOwnUser()
        {
            var client = GetClient("anna");
            // A cookie from the client's own user is accepted; a cookie from a different user is
            // refused, and both status flags then read false.
            await client.SetUserAuthenticationCookieAsync(await SessionCookieOfAsync("anna"));
            Assert.True(client.LastAuthorizationStatus);

            var otherUsersCookie = await SessionCookieOfAsync("bob");
            await Assert.ThrowsAsync<HttpRequestException>(() => client.SetUserAuthenticationCookieAsync(otherUsersCookie));
            Assert.False(client.LastAuthorizationStatus);
            Assert.False(client.LastServerAvailabilityStatus);
        }

        [Fact]
        public async Task UnreachableServerIsReported()
        {
            // ClosedPortUrl is expected to be unreachable, so every request throws and both status
            // flags read false.
            var client = GetClient("anna", ClosedPortUrl);
            await Assert.ThrowsAsync<HttpRequestException>(() => client.IsAuthorizedAsync());
            Assert.False(client.LastServerAvailabilityStatus);
            Assert.False(client.LastAuthorizationStatus);
            await Assert.ThrowsAsync<HttpRequestException>(() => client.IsCompanyLoginRequiredAsync());
        }

        [Fact]
        public async Task ServerFacts()
        {
            var client = GetClient("anna");
            // A use-once token is refused before sign-in; afterwards it is 32 upper-case hex
            // digits.
            await Assert.ThrowsAsync<HttpRequestException>(() => client.AcquireUseOnceTokenAsync());
            await SignInAsync(client, "anna-secret");
            Assert.Matches("^[0-9A-F]{32}$", await client.AcquireUseOnceTokenAsync());
            Assert.Equal("RALVOLIO-DEMO-DB", await client.GetDatabaseIdentifierAsync());
            Assert.Equal("24.2.1", await client.GetServerVersionAsync());
            Assert.Equal("24.2.1.17", await client.GetServerBinaryVersionAsync());
        }

        [Fact]
        public async Task MissingVersionFieldsGiveEmptyStrings()
        {
            // The second server reads a data file holding only a database identifier, so both
            // version queries return empty strings and no company login is required.
            string dataFile = Path.Combine(m_Environment, "serverdata.json");
            File.WriteAllText(dataFile, "{ \"DatabaseIdentifier\": \"OTHER\" }");
            // Disposed at the end of the test, apart from the shared collection server.
            using var bare = new RalvolioServerProcess(dataFile);
            var client = GetClient("anna", bare.Url);
            Assert.Equal("", await client.GetServerVersionAsync());
            Assert.Equal("", await client.GetServerBinaryVersionAsync());
            Assert.False(await client.IsCompanyLoginRequiredAsync());
        }
    }
}
