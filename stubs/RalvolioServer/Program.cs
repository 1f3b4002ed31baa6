// Stand-in for the application server that Ralvolio.Client and VallaVia talk to: every route the
// client calls, answered from in-memory state and from serverdata.json beside the program (users
// with passwords, the company password, versions, settings and part-list data). Start it with
// `dotnet run --project stubs/RalvolioServer -- --urls http://127.0.0.1:5080`; `--DataFile <path>`
// names another data file.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Ralvolio.Common;
using Ralvolio.Common.Models;

var builder = WebApplication.CreateBuilder(args);
// The client reads fields such as USR_NAME and CAN_LIVE by their exact names.
builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);
builder.Logging.ClearProviders();
var app = builder.Build();

var dataFile = app.Configuration["DataFile"] ?? Path.Combine(AppContext.BaseDirectory, "serverdata.json");
var data = JsonSerializer.Deserialize<ServerData>(File.ReadAllText(dataFile))!;

var sessions = new ConcurrentDictionary<string, User>();
var userTokens = new ConcurrentDictionary<string, User>();
var deviceTokens = new ConcurrentDictionary<string, bool>();
var documents = new ConcurrentDictionary<int, JsonNode>();
var checkouts = new ConcurrentDictionary<int, (string User, DateTimeOffset Since)>();
var drafts = new ConcurrentDictionary<string, RalvolioMail>();
var events = new ConcurrentDictionary<string, RalvolioEvent>();
var jobs = new ConcurrentDictionary<string, (string TaskId, JobStatus Status)>();
var counter = 0;
string NewId(string prefix) => $"{prefix}-{Interlocked.Increment(ref counter)}";
string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16));

User? SessionUser(HttpContext context) =>
    context.Request.Cookies.TryGetValue("JSESSIONID", out var session) && sessions.TryGetValue(session, out var user) ? user
    : context.Request.Cookies.TryGetValue("userToken", out var token) && userTokens.TryGetValue(token, out user) ? user
    : null;
bool CompanyLoginRequired(HttpContext context) => !string.IsNullOrEmpty(data.CompanyPassword)
    && !(context.Request.Cookies.TryGetValue("deviceToken", out var token) && deviceTokens.ContainsKey(token));
async Task<string> ReadBody(HttpRequest request) => await new StreamReader(request.Body).ReadToEndAsync();

// Routes that need a session answer 401 without one.
app.Use(async (context, next) =>
{
    var path = context.Request.Path;
    if ((path.StartsWithSegments("/app") || path.StartsWithSegments("/rest/documents") || path.StartsWithSegments("/rest/auth/token"))
        && SessionUser(context) == null)
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        await context.Response.WriteAsync("Not signed in.");
        return;
    }
    await next();
});

// Sign-in
app.MapGet("/rest/auth/state/1", (HttpContext context) =>
    new { companyLoginRequired = CompanyLoginRequired(context), userLoginRequired = SessionUser(context) == null });
app.MapPost("/rest/auth/device", (HttpContext context, [Microsoft.AspNetCore.Mvc.FromForm] string? password) =>
{
    if (password != data.CompanyPassword) return new { success = false };
    var token = NewToken();
    deviceTokens[token] = true;
    context.Response.Cookies.Append("deviceToken", token, new CookieOptions { Expires = DateTimeOffset.Now.AddYears(1) });
    return new { success = true };
}).DisableAntiforgery();
app.MapPost("/rest/auth/login", (HttpContext context, [Microsoft.AspNetCore.Mvc.FromForm] string? user, [Microsoft.AspNetCore.Mvc.FromForm] string? pass, [Microsoft.AspNetCore.Mvc.FromForm] string? remember) =>
{
    var found = data.Users.FirstOrDefault(u => u.Name.Equals(user, StringComparison.OrdinalIgnoreCase) && u.Password == pass);
    if (found == null || CompanyLoginRequired(context)) return new { loggedIn = false };
    var session = NewToken();
    sessions[session] = found;
    context.Response.Cookies.Append("JSESSIONID", session);
    if (remember == "true")
    {
        var token = NewToken();
        userTokens[token] = found;
        context.Response.Cookies.Append("userToken", token, new CookieOptions { Expires = DateTimeOffset.Now.AddDays(30) });
    }
    return new { loggedIn = true };
}).DisableAntiforgery();
app.MapGet("/rest/auth/info/1", (HttpContext context) => SessionUser(context) is { } user
    ? Results.Json(new { loggedin = true, USR_NAME = user.Name, idpIdentifier = user.IdpIdentifier, CAN_LIVE = user.CanLive })
    : Results.Json(new { loggedin = false }));
app.MapGet("/rest/auth/logout", (HttpContext context) =>
{
    if (context.Request.Cookies.TryGetValue("JSESSIONID", out var session)) sessions.TryRemove(session, out _);
    if (context.Request.Cookies.TryGetValue("userToken", out var token)) userTokens.TryRemove(token, out _);
    context.Response.Cookies.Delete("JSESSIONID");
    context.Response.Cookies.Delete("userToken");
    return Results.Ok();
});
app.MapPost("/rest/auth/token", () => NewToken());

// Server facts; a version missing from the data file leaves its field out.
app.MapGet("/rest/about/dbinfo", () => data.DatabaseIdentifier);
app.MapGet("/rest/about/meta", () =>
{
    var meta = new JsonObject();
    if (data.ServerVersion != null) meta["SERVER_ENV_INFO"] = new JsonObject { ["BUILD_VERSION"] = data.ServerVersion };
    if (data.BinaryVersion != null) meta["BINARY_ENV_INFO"] = new JsonObject { ["BUILD_VERSION"] = data.BinaryVersion };
    return Results.Json(meta);
});

// Documents and their checkout
app.MapGet("/rest/documents/{id:int}", (int id) => documents.TryGetValue(id, out var document) ? Results.Json(document) : Results.NotFound($"Document {id} not found."));
app.MapPut("/rest/documents/{id:int}", (int id, JsonNode document) =>
{
    documents[id] = document;
    return Results.NoContent();
});
app.MapPost("/rest/documents/{id:int}/checkout", (HttpContext context, int id) =>
{
    var user = SessionUser(context)!.Name;
    var checkout = checkouts.GetOrAdd(id, (user, DateTimeOffset.Now));
    bool successful = checkout.User == user;
    return new { CheckoutUser = checkout.User, Message = successful ? "Checked out." : $"Checked out by {checkout.User}.", CheckoutDatetime = checkout.Since.ToString("o"), Successful = successful };
});
app.MapDelete("/rest/documents/{id:int}/checkout", (HttpContext context, int id) =>
{
    var user = SessionUser(context)!.Name;
    if (checkouts.TryGetValue(id, out var checkout) && checkout.User != user)
        return new { CheckoutUser = checkout.User, Message = $"Checked out by {checkout.User}.", CheckoutDatetime = checkout.Since.ToString("o"), Successful = false };
    checkouts.TryRemove(id, out _);
    return new { CheckoutUser = (string)null!, Message = "Checked in.", CheckoutDatetime = (string)null!, Successful = true };
});

// The .NET half
app.MapGet("/app/cs/ServerInfo", () => new ServerInfoResult { AssemblyInfo = Ralvolio.Core.Assembly.Information });
IResult? CheckMail(RalvolioMail mail) => mail.ToRecipients == null || mail.ToRecipients.Count == 0 ? Results.BadRequest("A mail needs at least one recipient.") : null;
app.MapPost("/app/cs/mail", (RalvolioMail mail) =>
{
    if (CheckMail(mail) is { } error) return error;
    var id = NewId("draft");
    drafts[id] = mail;
    return Results.Text(id);
});
app.MapPost("/app/cs/mail/send", (RalvolioMail mail) => CheckMail(mail) ?? Results.Json(true));
IResult? CheckEvent(RalvolioEvent ralvolioEvent) => ralvolioEvent.End < ralvolioEvent.Start ? Results.BadRequest("An event cannot end before it starts.") : null;
app.MapPost("/app/cs/calendar", (RalvolioEvent ralvolioEvent) =>
{
    if (CheckEvent(ralvolioEvent) is { } error) return error;
    var id = NewId("event");
    events[id] = ralvolioEvent;
    return Results.Text(id);
});
app.MapPut("/app/cs/calendar/{id}", (string id, RalvolioEvent ralvolioEvent) =>
    !events.ContainsKey(id) ? Results.NotFound($"Event {id} not found.") : CheckEvent(ralvolioEvent) ?? Results.Ok(events[id] = ralvolioEvent));
app.MapDelete("/app/cs/calendar/{id}", (string id) => events.TryRemove(id, out _) ? Results.NoContent() : Results.NotFound($"Event {id} not found."));
app.MapGet("/app/cs/resources/settings", () => data.Settings);
app.MapPost("/app/cs/tasks/{taskId}/jobs", async (string taskId, HttpRequest request) =>
{
    var jobId = NewId("job");
    jobs[jobId] = (taskId, new JobStatus(jobId, DateTime.Now, await ReadBody(request), State.eEnqueued));
    return Results.Text(jobId);
});
app.MapGet("/app/cs/tasks/{taskId}/jobs", (string taskId) => jobs.Where(job => job.Value.TaskId == taskId).Select(job => job.Key).Order());
app.MapGet("/app/cs/tasks/jobs/{jobId}", (string jobId) => jobs.TryGetValue(jobId, out var job) ? Results.Json(job.Status) : Results.NotFound($"Job {jobId} not found."));
app.MapDelete("/app/cs/tasks/jobs/{jobId}", (string jobId) => jobs.TryRemove(jobId, out _) ? Results.NoContent() : Results.NotFound($"Job {jobId} not found."));
app.MapPost("/app/cs/comnorm/notification-secrets", () => new NotificationSecret { Value = NewToken() });

// The Python half: part-list data, a search over the products (each query value must occur in
// the field of its name), and for any other path an answer that reports what it received.
JsonArray PartList(string name) => data.PartList.TryGetPropertyValue(name, out var list) ? list!.AsArray() : new JsonArray();
app.MapGet("/app/py/part-list/product-data/{pdId:int}", (int pdId) =>
    PartList("product-data").FirstOrDefault(product => (int?)product?["pdId"] == pdId) is { } product ? Results.Json(product) : Results.NotFound($"Product {pdId} not found."));
app.MapGet("/app/py/part-list/product-search", (HttpRequest request) => PartList("product-data").Where(product => request.Query.All(filter =>
    product?[filter.Key]?.ToString().Contains(filter.Value.ToString(), StringComparison.OrdinalIgnoreCase) == true)));
app.MapGet("/app/py/part-list/{list}", (string list) => data.PartList.ContainsKey(list) ? Results.Json(PartList(list)) : Results.NotFound($"Unknown list {list}."));
app.Map("/app/py/{**path}", async (HttpContext context, string path) =>
{
    var request = context.Request;
    var body = await ReadBody(request);
    Console.WriteLine($"{request.Method} /app/py/{path} {body}");
    // A path that names a PDF or binary file answers with that file: the body received, or the path.
    var contentType = path.EndsWith(".pdf") ? "application/pdf" : path.EndsWith(".bin") ? "application/octet-stream" : null;
    if (contentType != null)
    {
        context.Response.Headers.ContentDisposition = $"attachment; filename=\"{Path.GetFileName(path)}\"";
        return Results.Bytes(Encoding.UTF8.GetBytes(body.Length > 0 ? body : path), contentType);
    }
    var headers = request.Headers.Where(header => header.Key.StartsWith("X-RALVOLIO-", StringComparison.OrdinalIgnoreCase))
        .ToDictionary(header => header.Key, header => header.Value.ToString());
    return Results.Json(new { method = request.Method, path = "/app/py/" + path, headers, body });
});

app.Run();

record User(string Name, string Password, bool CanLive, string IdpIdentifier);

class ServerData
{
    public string? CompanyPassword { get; set; }
    public string? DatabaseIdentifier { get; set; }
    public string? ServerVersion { get; set; }
    public string? BinaryVersion { get; set; }
    public List<User> Users { get; set; } = new();
    public Settings Settings { get; set; } = new();
    public JsonObject PartList { get; set; } = new();
}
