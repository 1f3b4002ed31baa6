/*
 * Shared xunit setup for the client tests: one server process serves the whole "server"
 * collection, and parallel runs are switched off for the assembly because every test shares the
 * process-wide HttpClientProvider. Each test's constructor and Dispose both discard the provider's
 * client, so every test starts without a signed-in client. Helpers build a client against the
 * server, sign it in with the company password and then the user password, or poll a condition.
 */
using Ralvolio.Tests;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralvolio.Client.Tests
{
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<RalvolioServerProcess> { }

    /// <summary>
    /// Each test gets its own environment folder and leaves the process-wide provider without a
    /// client.
    /// </summary>
    [Collection("server")]
    public abstract class ClientTestBase : IDisposable
    {
        protected const string ClosedPortUrl = "http://127.0.0.1:9";

        protected readonly RalvolioServerProcess m_Server;
        protected readonly string m_Environment = Directory.CreateTempSubdirectory("ralvolio-client").FullName;

        protected ClientTestBase(RalvolioServerProcess server)
        {
            m_Server = server;
            HttpClientProvider.Instance.DiscardHttpClient();
        }

        public virtual void Dispose()
        {
            HttpClientProvider.Instance.DiscardHttpClient();
            Directory.Delete(m_Environment, true);
        }

        protected HttpClient GetClient(string user, string url = null) =>
            HttpClientProvider.Instance.GetHttpClient(user, m_Environment, new Uri(url ?? m_Server.Url));

        protected static async Task SignInAsync(HttpClient client, string password)
        {
            await client.AcquireCompanyLoginAuthenticationCookieAsync("company-secret");
            await client.AcquireUserLoginAuthenticationCookieAsync(password);
        }

        protected async Task<HttpClient> SignedInClientAsync(string user = "anna")
        {
            var client = GetClient(user);
            // The test user's password is the user name followed by "-secret".
            await SignInAsync(client, user + "-secret");
            return client;
        }

        protected static void WaitFor(Func<bool> condition)
        {
            // Polls every 50 ms and fails the test once 10 seconds pass without the condition
            // holding.
            for (var deadline = DateTime.Now.AddSeconds(10); !condition(); Thread.Sleep(50))
            {
                Assert.True(DateTime.Now < deadline, "condition not met in time");
            }
        }
    }
}
