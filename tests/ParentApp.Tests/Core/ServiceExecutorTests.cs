/*
 * Runs ServiceExecutor against a real HttpListener on a free loopback port, so the checks see the
 * actual HTTP request sent. xUnit builds a new instance per test, so each test gets its own
 * listener and port, closed in Dispose. Each test starts AnswerAsync, makes the call, and awaits
 * both. It then checks the recorded request, its body and the executor's result.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using AppFramework.Core.Models.WebServices.Authentication;
using AppFramework.Core.Models.WebServices.Shared;
using AppFramework.Core.WebServices;

namespace ParentApp.Tests.Core;

public class ServiceExecutorTests : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly string _baseAddress;
    private readonly ServiceToken _token;
    private HttpListenerRequest? _request;
    private string? _requestBody;

    public ServiceExecutorTests()
    {
        // Port 0 lets the system pick a free port. The probe is stopped so HttpListener can bind
        // the same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        // HttpListener prefixes must end with a slash. The /school1/ path checks that the executor
        // keeps the BaseUrl's path when it appends a route.
        _baseAddress = $"http://127.0.0.1:{port}/school1/";
        _listener.Prefixes.Add(_baseAddress);
        _listener.Start();
        // BaseUrl has no trailing slash. The routes at 329 (leading slash) and 344 (no leading
        // slash) both have to land under /school1/.
        var accessToken = new AccessToken { Token = "token-1", BaseUrl = $"http://127.0.0.1:{port}/school1", ExpiresAt = DateTimeOffset.UtcNow.AddHours(1) };
        // The two LinkedUser numbers are the ones expected in the school and user id headers at
        // 334 and 335.
        _token = new ServiceToken(accessToken, new LinkedUser(1, 10));
    }

    public void Dispose() => _listener.Close();

    /// <summary>
    /// Answers the next request with the status and body, keeping what was asked.
    /// </summary>
    private async Task AnswerAsync(int status, string body)
    {
        var context = await _listener.GetContextAsync();
        _request = context.Request;
        // The body is read before replying, so POST tests can compare the exact JSON sent.
        using (var reader = new StreamReader(context.Request.InputStream))
        {
            _requestBody = await reader.ReadToEndAsync();
        }

        context.Response.StatusCode = status;
        var bytes = Encoding.UTF8.GetBytes(body);
        await context.Response.OutputStream.WriteAsync(bytes);
        // Closing the response completes it, which lets the executor's awaited call return.
        context.Response.Close();
    }

    [Fact]
    public async Task GetJoinsRouteToBaseUrlAndSendsTokenAndLinkedUser()
    {
        var answer = AnswerAsync(200, "{\"Table\":[{\"Name\":\"Maths\"}]}");

        var result = await new ServiceExecutor().GetAsync<TableContainer<Row>>("/api/v1/subjects/5", _token);
        await answer;

        Assert.Equal("/school1/api/v1/subjects/5", _request!.Url!.AbsolutePath);
        Assert.Equal("Bearer token-1", _request.Headers["Authorization"]);
        Assert.Equal("1", _request.Headers[ServiceExecutor.SchoolIdHeader]);
        Assert.Equal("10", _request.Headers[ServiceExecutor.UserIdHeader]);
        Assert.Equal("Maths", Assert.Single(result.Table).Name);
    }

    [Fact]
    public async Task PostSendsJsonBodyAndReturnsRawResponse()
    {
        var answer = AnswerAsync(200, "\"data:image/jpg;base64,AAEC\"");

        // The result is compared with the quotes still in place, so PostAsync returns the response
        // text as it came, not decoded from JSON.
        var result = await new ServiceExecutor().PostAsync("api/v1/messages", new Row { Name = "Hello" }, _token);
        await answer;

        Assert.Equal("POST", _request!.HttpMethod);
        Assert.Equal("{\"Name\":\"Hello\"}", _requestBody);
        Assert.Equal("\"data:image/jpg;base64,AAEC\"", result);
    }

    [Fact]
    public async Task ErrorStatusThrowsWithTheStatusCode()
    {
        var answer = AnswerAsync(401, "unknown token");

        // The call is not awaited until ThrowsAsync, after the 401 has been served, so the
        // exception surfaces there.
        var call = new ServiceExecutor().GetAsync("api/v1/school/details/1", _token);
        await answer;

        var exception = await Assert.ThrowsAsync<HttpRequestException>(() => call);
        Assert.Equal(HttpStatusCode.Unauthorized, exception.StatusCode);
    }

    public class Row
    {
        /// <summary>
        /// Serves both as the row type in the GET reply and as the POST body, which serializes to
        /// {"Name":"Hello"}.
        /// </summary>
        public string Name { get; set; }
    }
}
