/*
 * Drives ServiceClient against the shared test server through a signed-in HttpClient, covering
 * application info, settings, the notification secret, mail, calendar, DokV documents, part-list
 * queries, background tasks and the PyServer passthrough. Server refusals surface as
 * ResponseException carrying the server's message. Missing resources surface as
 * Microsoft.Graph.ServiceException with a status code, and an unreachable server as
 * SendRequestException. PyServer calls instead return a GeneralServerResponse holding the status
 * and content; Echo parses that content as JSON describing what the server received. The last test
 * uses the long constructor to add user headers and redirect PyServer and mail to other base
 * paths.
 */
using System.Text.Json;
using Microsoft.Graph;
using Ralvolio.Common.Models;
using Ralvolio.Tests;

namespace Ralvolio.Client.Tests
{
    public class ServiceClientTests : ClientTestBase
    {
        public ServiceClientTests(RalvolioServerProcess server) : base(server) { }

        /// <summary>
        /// Every test that calls this signs in the default user first, so its requests are
        /// authorized.
        /// </summary>
        async Task<ServiceClient> ServiceClientAsync() => new ServiceClient(m_Server.Url, await SignedInClientAsync());

        /// <summary>
        /// Builds an HTML mail with the given addresses as To recipients and empty Cc and Bcc
        /// lists; called with no addresses, it makes a mail the server refuses.
        /// </summary>
        static RalvolioMail Mail(params string[] to) => new RalvolioMail
        {
            ContentType = ContentType.eHtml,
            ToRecipients = to.Select(address => new EmailAddress { Address = address, Name = address }).ToList(),
            CcRecipients = new(),
            BccRecipients = new(),
            Subject = "Offer",
            Body = "<p>Hello</p>"
        };

        /// <summary>
        /// The event ends the given number of hours after it starts, so a negative value puts the
        /// end before the start, which the server rejects.
        /// </summary>
        static RalvolioEvent Event(int hours) => new RalvolioEvent
        {
            Subject = "Fitting",
            Body = "Kitchen",
            Start = DateTimeOffset.Now,
            End = DateTimeOffset.Now.AddHours(hours),
            Importance = Importance.eHigh,
            ShowAs = BusyStatus.eBusy,
            Attendees = new() { new RalvolioAttendee { EmailAddress = new EmailAddress { Address = "a@example.com", Name = "A" }, Type = AttendeeType.eOptional } }
        };

        [Fact]
        public async Task ServerInfoSettingsAndSecret()
        {
            var client = await ServiceClientAsync();
            Assert.Equal(Ralvolio.Core.Assembly.Information.ProductName, (await client.ApplicationServerInfo.Request().GetAsync()).AssemblyInfo.ProductName);
            Assert.True((await client.Settings.Request().GetAsync()).DisableRalvolioSupportAccess);
            // Only the secret's shape is checked: 32 upper-case hex digits.
            Assert.Matches("^[0-9A-F]{32}$", await client.ComNormNotificationSecret.Request().PostAsync());
        }

        [Fact]
        public async Task MailDraftsAndSendsAndServerErrorsCarryTheBody()
        {
            var client = await ServiceClientAsync();
            // A draft returns an id prefixed "draft-"; sending with no recipients fails, with the
            // server's reason in the exception message.
            Assert.StartsWith("draft-", await client.Mail.Draft.Request(null).PostAsync(Mail("a@example.com")));
            await client.Mail.Send.Request(null).PostAsync(Mail("a@example.com"));
            var exception = await Assert.ThrowsAsync<ResponseException>(() => client.Mail.Send.Request(null).PostAsync(Mail()));
            Assert.Contains("at least one recipient", exception.Message);
        }

        [Fact]
        public async Task CalendarEventsAreCreatedUpdatedAndDeleted()
        {
            var client = await ServiceClientAsync();
            // The sequence is create, update, a rejected update with a bad end, a rejected create,
            // and delete. Then a second delete reports 404, and an update of the deleted id fails.
            string id = await client.Calendar.CreateEvent.Request(null).PostAsync(Event(2));
            Assert.StartsWith("event-", id);
            await client.Calendar.UpdateEvent(id).Request(null).PutAsync(Event(3));
            Assert.Contains("cannot end before", (await Assert.ThrowsAsync<ResponseException>(() => client.Calendar.UpdateEvent(id).Request(null).PutAsync(Event(-1)))).Message);
            await Assert.ThrowsAsync<ResponseException>(() => client.Calendar.CreateEvent.Request(null).PostAsync(Event(-1)));
            await client.Calendar.DeleteEvent(id).Request(null).DeleteAsync();
            Assert.Equal(System.Net.HttpStatusCode.NotFound, (await Assert.ThrowsAsync<Microsoft.Graph.ServiceException>(() => client.Calendar.DeleteEvent(id).Request(null).DeleteAsync())).StatusCode);
            await Assert.ThrowsAsync<ResponseException>(() => client.Calendar.UpdateEvent(id).Request(null).PutAsync(Event(1)));
        }

        [Fact]
        public async Task DocumentsAreStoredAndCheckedOut()
        {
            var client = await ServiceClientAsync();
            // Document 5 is written and read back unchanged; id 6 was never stored and reports
            // "not found".
            await client.DokV[5].Request().PutAsync(new Document("plan.txt", new byte[] { 1, 2, 3 }));
            var document = await client.DokV[5].Request().GetAsync();
            Assert.Equal("plan.txt", document.FileName);
            Assert.Equal(new byte[] { 1, 2, 3 }, document.Content);
            Assert.Contains("not found", (await Assert.ThrowsAsync<ResponseException>(() => client.DokV[6].Request().GetAsync())).Message);

            // Checking out reports success and names the signed-in user as holder; deleting the
            // checkout releases it.
            var checkout = await client.DokV[5].Checkout.Request().PostAsync();
            Assert.True(checkout.Successful);
            Assert.Equal("anna", checkout.CheckoutUser);
            Assert.True((await client.DokV[5].Checkout.Request().DeleteAsync()).Successful);
        }

        [Fact]
        public async Task PartListRequests()
        {
            var partList = (await ServiceClientAsync()).PartList;
            Assert.Equal("Beech board", (await partList.ProductData[2].Request().GetAsync())["name"].ToString());
            await Assert.ThrowsAsync<ResponseException>(() => partList.ProductData[99].Request().GetAsync());
            // The material filter goes as a query option, and the server returns products 1 and 3
            // in that order.
            var oak = await partList.ProductSearch.Request(new[] { new QueryOption("material", "oak") }).GetAsync();
            Assert.Equal(new[] { "1", "3" }, oak.Select(product => product["pdId"].ToString()));
            Assert.Equal("Material", (await partList.ProductSearchShowColumns.Request().GetAsync())[1]["label"]);
            Assert.Equal(2, (await partList.ProductionProcesses.Request().GetAsync()).Count);
            Assert.Single(await partList.MaterialGroups.Request().GetAsync());
            var allowance = Assert.Single(await partList.AllowanceGroups.Request().GetAsync());
            // The single allowance group has no board length, so the expected tuple holds null in
            // the middle.
            Assert.Equal((2f, null, 0.5f), (allowance.Edge.Length, allowance.Board.Length, allowance.Surface.Thickness));
            Assert.Single(await partList.ProductionCodes.Request().GetAsync());
            Assert.Equal(2, (await partList.Units.Request().GetAsync()).Count);
            Assert.Single(await partList.UnitCalculations.Request().GetAsync());
        }

        [Fact]
        public async Task TasksAreEnqueuedReadListedAndCancelled()
        {
            var tasks = (await ServiceClientAsync()).Task;
            // The arguments string is stored unchanged and returned by Status; after Cancel, the
            // job leaves the list and looking up its status fails.
            string jobId = await tasks.Enqueue("export").Request(null).PostAsync("{\"format\":\"pdf\"}");
            var status = await tasks.Status(jobId).Request().GetAsync();
            Assert.Equal((jobId, State.eEnqueued, "{\"format\":\"pdf\"}"), (status.JobId, status.State, status.Arguments));
            Assert.Contains(jobId, await tasks.Jobs("export").Request().GetAsync());
            await tasks.Cancel(jobId).Request().DeleteAsync();
            Assert.DoesNotContain(jobId, await tasks.Jobs("export").Request().GetAsync());
            await Assert.ThrowsAsync<Microsoft.Graph.ServiceException>(() => tasks.Status(jobId).Request().GetAsync());
        }

        [Fact]
        public async Task RequestsWithoutSessionOrServerFail()
        {
            // A client that never signed in gets the server's "Not signed in." text. After the
            // discard, a client at ClosedPortUrl fails to send, and the message starts with a line
            // break.
            var signedOut = new ServiceClient(m_Server.Url, GetClient("anna"));
            Assert.Contains("Not signed in.", (await Assert.ThrowsAsync<ResponseException>(() => signedOut.DokV[1].Request().GetAsync())).Message);
            HttpClientProvider.Instance.DiscardHttpClient();
            var unreachable = new ServiceClient(ClosedPortUrl, GetClient("anna", ClosedPortUrl));
            var exception = await Assert.ThrowsAsync<SendRequestException>(() => unreachable.PartList.Units.Request().GetAsync());
            Assert.StartsWith("\r\n", exception.Message);
        }

        /// <summary>
        /// Fails the test unless the status is 200, then parses the string content as JSON; callers
        /// read its method, path, headers and body fields.
        /// </summary>
        static JsonElement Echo(GeneralServerResponse response)
        {
            Assert.Equal(200, response.HttpStatusCode);
            return JsonSerializer.Deserialize<JsonElement>((string)response.ResponseContent);
        }

        [Fact]
        public async Task PyServerRequestsReportWhatTheServerReceived()
        {
            var client = await ServiceClientAsync();
            // The leading and trailing slashes are dropped and the path goes under /app/py; the
            // echoed headers contain only X-RALVOLIO-Client-Now.
            var get = Echo(await client.PyServer("/orders/7/").Request().GetAsync());
            Assert.Equal(("GET", "/app/py/orders/7"), (get.GetProperty("method").GetString(), get.GetProperty("path").GetString()));
            Assert.Equal(new[] { "X-RALVOLIO-Client-Now" }, get.GetProperty("headers").EnumerateObject().Select(header => header.Name));

            // An object body is sent as JSON with camel-case names, as "quantity" shows; a string
            // body is sent as raw text for PUT and DELETE.
            var post = Echo(await client.PyServer("orders").Request().PostAsync(new { Quantity = 2 }));
            Assert.Equal(("POST", "{\"quantity\":2}"), (post.GetProperty("method").GetString(), post.GetProperty("body").GetString()));
            Assert.Equal("PUT", Echo(await client.PyServer("orders/7").Request().PutAsync("raw text")).GetProperty("method").GetString());
            Assert.Equal("raw text", Echo(await client.PyServer("orders/7").Request().DeleteAsync("raw text")).GetProperty("body").GetString());
        }

        [Fact]
        public async Task PyServerAnswersCarryFilesAndStatusCodes()
        {
            var client = await ServiceClientAsync();
            // A PDF answer carries its content type and file name, and binary answers come back as
            // byte arrays rather than strings.
            var pdf = await client.PyServer("reports/offer.pdf").Request().PostAsync("%PDF-1.7");
            Assert.Equal(("application/pdf", "offer.pdf"), (pdf.ContentType, pdf.ContentDispositionFileName));
            Assert.Equal("%PDF-1.7"u8.ToArray(), Assert.IsType<byte[]>(pdf.ResponseContent));
            Assert.IsType<byte[]>((await client.PyServer("exports/data.bin").Request().GetAsync()).ResponseContent);

            HttpClientProvider.Instance.DiscardHttpClient();
            // Without a session, the PyServer call returns the 401 and its text instead of
            // throwing, and ContentType is null; only an unreachable server throws.
            var unauthorized = await new ServiceClient(m_Server.Url, GetClient("anna")).PyServer("orders").Request().GetAsync();
            Assert.Equal((401, "Not signed in."), (unauthorized.HttpStatusCode, (string)unauthorized.ResponseContent));
            Assert.Null(unauthorized.ContentType);

            HttpClientProvider.Instance.DiscardHttpClient();
            var unreachable = new ServiceClient(ClosedPortUrl, GetClient("anna", ClosedPortUrl));
            await Assert.ThrowsAsync<SendRequestException>(() => unreachable.PyServer("orders").Request().GetAsync());
        }

        [Fact]
        public async Task LongConstructorSendsRalvolioHeadersAndOverridesUrls()
        {
            var headers = new RalvolioHeaders { UserName = "anna", IsAdmin = true, Locale = "de-CH", ClientNow = new DateTimeOffset(2024, 5, 1, 8, 0, 0, TimeSpan.FromHours(2)) };
            // The two extra URLs replace the base used for PyServer and the base used for mail.
            var client = new ServiceClient(m_Server.Url, m_Server.Url + "/app/py/python", m_Server.Url + "/app/py/dotnet", headers, await SignedInClientAsync());

            var echo = Echo(await client.PyServer("orders").Request().GetAsync());
            Assert.Equal("/app/py/python/orders", echo.GetProperty("path").GetString());
            var sent = echo.GetProperty("headers");
            // The expected ClientNow string is the round-trip ISO format, ending with its +02:00
            // offset.
            Assert.Equal(("anna", "True", "de-CH", "2024-05-01T08:00:00.0000000+02:00"), (sent.GetProperty("X-RALVOLIO-Username").GetString(),
                sent.GetProperty("X-RALVOLIO-Is-Admin").GetString(), sent.GetProperty("X-RALVOLIO-Locale").GetString(), sent.GetProperty("X-RALVOLIO-Client-Now").GetString()));

            var draft = JsonSerializer.Deserialize<JsonElement>(await client.Mail.Draft.Request(null).PostAsync(Mail("a@example.com")));
            Assert.Equal("/app/py/dotnet/mail", draft.GetProperty("path").GetString());
            // A PyServer path starting with part-list still goes under the PyServer base.
            Assert.Equal("/app/py/python/part-list/units", JsonSerializer.Deserialize<JsonElement>(
                (string)(await client.PyServer("part-list/units").Request().GetAsync()).ResponseContent).GetProperty("path").GetString());

            // With a null PyServer URL, an empty second URL and no ClientNow, the Client-Now
            // header is left out while the user name is still sent.
            var withoutTime = new ServiceClient(m_Server.Url, null, "", new RalvolioHeaders { UserName = "anna" }, HttpClientProvider.Instance.GetHttpClient("anna", m_Environment, new Uri(m_Server.Url)));
            var names = Echo(await withoutTime.PyServer("orders").Request().GetAsync()).GetProperty("headers").EnumerateObject().Select(header => header.Name);
            Assert.DoesNotContain("X-RALVOLIO-Client-Now", names);
            Assert.Contains("X-RALVOLIO-Username", names);
        }
    }
}
