/*
 * Runs ClientCLI and ServiceCLR against one server process that all tests in the collection share.
 * Parallel runs are off because tests share that server, the native-client environment variable
 * and the HttpClientProvider singleton. Each test gets its own temp folder as the environment, and
 * the provider's cached client is dropped before and after each test. Tests that need a signed-in
 * user sign in through Ralvolio.Client first and wait until the cookies are saved, so the code
 * under test can read them. Service calls are checked against the request lines the server prints.
 */
using DalsaTecModels;
using Ralvolio.Client;
using Ralvolio.Tests;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VallaVia.Tests
{
    /// <summary>
    /// xUnit creates one RalvolioServerProcess through its public constructor for this collection
    /// and disposes it after the last test, so no data file is given.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<RalvolioServerProcess> { }

    [Collection("server")]
    public class VallaViaTests : IDisposable
    {
        readonly RalvolioServerProcess m_Server;
        /// <summary>
        /// xUnit creates a new instance per test, so every test starts with an empty folder.
        /// </summary>
        readonly string m_Environment = Directory.CreateTempSubdirectory("vallavia").FullName;

        public VallaViaTests(RalvolioServerProcess server)
        {
            m_Server = server;
            // Drops any client cached by an earlier test so it cannot carry a sign-in over.
            HttpClientProvider.Instance.DiscardHttpClient();
        }

        public void Dispose()
        {
            // Removes the command set by the native-client test so later tests do not start it.
            Environment.SetEnvironmentVariable("VALLAVIA_NATIVE_CLIENT", null);
            HttpClientProvider.Instance.DiscardHttpClient();
            Directory.Delete(m_Environment, true);
        }

        /// <summary>
        /// Signs in through Ralvolio.Client and keeps the sign-in in the environment folder.
        /// </summary>
        void SignInAndKeepCookies(string user)
        {
            var provider = HttpClientProvider.Instance;
            // The company sign-in comes before the user sign-in; Wait wraps any failure in an
            // AggregateException.
            var client = provider.GetHttpClient(user, m_Environment, new Uri(m_Server.Url));
            client.AcquireCompanyLoginAuthenticationCookieAsync("company-secret").Wait();
            client.AcquireUserLoginAuthenticationCookieAsync(user + "-secret").Wait();
            // Saving happens periodically, so the loop polls every 50 ms and fails the test after
            // 10 seconds.
            provider.StartPeriodicallySavingCookies();
            for (var deadline = DateTime.Now.AddSeconds(10); !provider.DoSavedCookiesExist(); Thread.Sleep(50))
            {
                Assert.True(DateTime.Now < deadline);
            }
            // Discarded so the code under test must sign in from the saved cookies, not from this
            // in-memory client.
            provider.DiscardHttpClient();
        }

        [Fact]
        public void SignedInUserIsAvailableUntilReleased()
        {
            SignInAndKeepCookies("anna");
            ClientCLI.CreateClient(out var client, "anna", m_Environment, m_Server.Url, false);
            Assert.True(ClientCLI.IsAvailable(client));
            Assert.True(ClientCLI.IsServerAvailable(client));

            // Release makes the user unavailable while the server stays reachable.
            ClientCLI.Release(client);
            Assert.False(ClientCLI.IsAvailable(client));
            Assert.True(ClientCLI.IsServerAvailable(client));

            // Read before disposal, which sets m_impl to null; NotSame shows disposal also dropped
            // the provider's cached client.
            var httpClient = client.m_impl.HttpClient;
            ClientCLI.DisposeClient(ref client);
            Assert.Null(client.m_impl);
            Assert.NotSame(httpClient, HttpClientProvider.Instance.GetHttpClient("anna", m_Environment, new Uri(m_Server.Url)));
        }

        [Fact]
        public void UserWhoIsNotSignedInOrServerThatIsClosedIsNotAvailable()
        {
            // The fresh folder has no saved cookies, so the user is not available even though the
            // server answers.
            ClientCLI.CreateClient(out var client, "anna", m_Environment, m_Server.Url, true);
            Assert.False(ClientCLI.IsAvailable(client));
            Assert.True(ClientCLI.IsServerAvailable(client));
            client.Dispose();
            Assert.Null(client.m_impl);

            // No server listens at this address, so both checks return false.
            ClientCLI.CreateClient(out var closed, "anna", m_Environment, "http://127.0.0.1:9", false);
            Assert.False(ClientCLI.IsAvailable(closed));
            Assert.False(ClientCLI.IsServerAvailable(closed));
        }

        [Fact]
        public void WaitingForAuthorizationStartsTheNativeClient()
        {
            string example = RalvolioServerProcess.BuiltAssembly(Path.Combine("examples", "Examples"), "Examples.dll");
            // The command runs the built example with the server URL, user, secret, environment
            // folder and company secret; the client is expected to start it and become available.
            Environment.SetEnvironmentVariable("VALLAVIA_NATIVE_CLIENT",
                $"dotnet \"{example}\" client {m_Server.Url} anna anna-secret \"{m_Environment}\" company-secret");
            ClientCLI.CreateClient(out var client, "anna", m_Environment, m_Server.Url, true);
            Assert.True(ClientCLI.IsAvailable(client));
            ClientCLI.DisposeClient(ref client);
        }

        [Fact]
        public void ServiceCallsReachTheServerWithTheirValues()
        {
            SignInAndKeepCookies("anna");
            ServiceCLR.CreateServiceClient(out var serviceClient, m_Environment, "anna", m_Server.Url);

            ServiceCLR.CreateDocflowDLL(serviceClient, "invoice");
            ServiceCLR.HasBeenLoaded(serviceClient, 42, "/data/plan.pdf");
            ServiceCLR.SendToReview(serviceClient, "u7", new RalvolioMail { EmailRecipients = new() { "a@example.com", "b@example.com" }, EmailTemplate = "review" });
            ServiceCLR.SendToReview(serviceClient, "u8", new RalvolioMail());
            // Lock on Output, as the output callback does; the server logs method, path and JSON
            // body, and missing mail fields are sent as null rather than left out.
            lock (m_Server.Output)
            {
                Assert.Contains("POST /app/py/dalsatec/send-to-dll-path {\"processType\":\"invoice\"}", m_Server.Output);
                Assert.Contains("POST /app/py/dalsatec/register-loaded-file {\"dokvId\":42,\"filePath\":\"/data/plan.pdf\"}", m_Server.Output);
                Assert.Contains("POST /app/py/dalsatec/send-to-review {\"userId\":\"u7\",\"emailRecipients\":[\"a@example.com\",\"b@example.com\"],\"emailTemplate\":\"review\"}", m_Server.Output);
                Assert.Contains("POST /app/py/dalsatec/send-to-review {\"userId\":\"u8\",\"emailRecipients\":null,\"emailTemplate\":null}", m_Server.Output);
            }

            // Enqueues a job directly through the implementation to get a real id; the unknown id
            // "job-0" must surface as a ServiceException inside an AggregateException.
            string jobId = serviceClient.m_impl.Task.Enqueue("export").Request(null).PostAsync("{}").Result;
            Assert.Equal(jobId, ServiceCLR.GetExportTask(serviceClient, jobId).JobId);
            Assert.IsType<Microsoft.Graph.ServiceException>(Assert.Throws<AggregateException>(() => ServiceCLR.GetExportTask(serviceClient, "job-0")).InnerException);

            var httpClient = serviceClient.m_impl.HttpClient;
            ServiceCLR.DisposeServiceClient(ref serviceClient);
            Assert.Null(serviceClient.m_impl);
            Assert.NotSame(httpClient, HttpClientProvider.Instance.GetHttpClient("anna", m_Environment, new Uri(m_Server.Url)));
        }

        [Fact]
        public void ServiceCallsWithoutSignInRaiseResponseException()
        {
            ServiceCLR.CreateServiceClient(out var serviceClient, m_Environment, "anna", m_Server.Url);
            // Without saved cookies the first call fails, and the ResponseException carries the
            // server's message.
            var exception = Assert.Throws<AggregateException>(() => ServiceCLR.CreateDocflowDLL(serviceClient, "invoice"));
            Assert.Contains("Not signed in.", Assert.IsType<Ralvolio.Client.ResponseException>(exception.InnerException).Message);
        }

        [Fact]
        public void DateTimeOffsetsAreParsedOrNull()
        {
            // The offset is kept, and null or text that cannot be parsed gives null instead of an
            // exception.
            Assert.Equal(new DateTimeOffset(2024, 5, 1, 8, 30, 0, TimeSpan.FromHours(2)), ClientCLI._parseDateTimeOffset("2024-05-01T08:30:00+02:00"));
            Assert.Null(ClientCLI._parseDateTimeOffset(null));
            Assert.Null(ClientCLI._parseDateTimeOffset("not a date"));
        }
    }
}
