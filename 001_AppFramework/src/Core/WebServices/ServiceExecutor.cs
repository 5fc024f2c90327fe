/*
 * Every public Get, Post and Delete overload funnels into SendAsync. SendAsync builds the address
 * and headers, times the call, logs it, and throws on a non-success status. The typed overloads
 * pass the text through Deserialize. Only GetAsyncDateTimeConverter uses the day/month converter;
 * the other overloads use Newtonsoft's defaults. One static HttpClient serves every call, and each
 * call's headers are set on its own request message, never on the client.
 */
using System.Diagnostics;
using System.Net.Http.Headers;
using System.Text;
using AppFramework.Core.Constants;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Extensions;
using AppFramework.Core.JsonConverters;
using AppFramework.Core.Models.WebServices.Authentication;
using Newtonsoft.Json;
using Serilog;

namespace AppFramework.Core.WebServices;

/// <summary>
/// Calls school servers over HTTP. Each call goes to AccessToken.BaseUrl joined with the route and
/// carries the headers
///   Authorization: Bearer {AccessToken.Token}
///   X-School-Id: {LinkedUser.SchoolId}
///   X-User-Id: {LinkedUser.UserId}
/// Bodies are JSON (Newtonsoft). Every call is logged as an HttpTransaction app event, or as a
/// FailedHttpTransaction when it fails; ServiceToken.EnableEnhancedLogging adds the bodies.
/// </summary>
public class ServiceExecutor : IServiceExecutor
{
    public const string SchoolIdHeader = "X-School-Id";
    public const string UserIdHeader = "X-User-Id";

    private static readonly HttpClient HttpClient = new();

    /// <summary>
    /// DateParseHandling None leaves date-like strings as string tokens, so they reach
    /// DayMonthDateTimeConverter as raw text and go through its day/month formats.
    /// </summary>
    private static readonly JsonSerializerSettings DateTimeConverterSettings = new()
    {
        DateParseHandling = DateParseHandling.None,
        Converters = { new DayMonthDateTimeConverter() }
    };

    /// <summary>
    /// A property, so each use reads the current Log.Logger, and a logger configured after this
    /// type loads is still used.
    /// </summary>
    private static ILogger Logger => Log.Logger.ForContext<ServiceExecutor>();

    public Task<string> GetAsync(string url, ServiceToken serviceToken)
    {
        return SendAsync(HttpMethod.Get, url, null, serviceToken);
    }

    public async Task<T> GetAsync<T>(string url, ServiceToken serviceToken)
    {
        // With null settings, dates are read by Newtonsoft's default date handling, not as
        // day/month.
        return Deserialize<T>(await SendAsync(HttpMethod.Get, url, null, serviceToken), null);
    }

    public async Task<T> GetAsyncDateTimeConverter<T>(string url, ServiceToken serviceToken)
    {
        return Deserialize<T>(await SendAsync(HttpMethod.Get, url, null, serviceToken), DateTimeConverterSettings);
    }

    public Task<string> GetAnonymousAsync(string url)
    {
        // There is no token, so url must be absolute and no Authorization or id headers are sent.
        return SendAsync(HttpMethod.Get, url, null, null);
    }

    public Task<string> PostAsync(string url, ServiceToken serviceToken)
    {
        // The request has no Content.
        return SendAsync(HttpMethod.Post, url, null, serviceToken);
    }

    public async Task<TResponse> PostAsync<TResponse>(string url, ServiceToken serviceToken)
    {
        return Deserialize<TResponse>(await SendAsync(HttpMethod.Post, url, null, serviceToken), null);
    }

    public Task<string> PostAsync<TRequest>(string url, TRequest body, ServiceToken serviceToken)
    {
        return SendAsync(HttpMethod.Post, url, JsonConvert.SerializeObject(body), serviceToken);
    }

    public async Task<TResponse> PostAsync<TRequest, TResponse>(string url, TRequest body, ServiceToken serviceToken)
    {
        return Deserialize<TResponse>(await SendAsync(HttpMethod.Post, url, JsonConvert.SerializeObject(body), serviceToken), null);
    }

    public Task DeleteAsync(string url, int id, ServiceToken serviceToken)
    {
        // The id travels as the JSON body of the DELETE, not in the route; for example 42 is sent
        // as the text 42.
        return SendAsync(HttpMethod.Delete, url, JsonConvert.SerializeObject(id), serviceToken);
    }

    /// <summary>
    /// A string result is the body as sent; an empty body gives the type's default.
    /// </summary>
    private static T Deserialize<T>(string body, JsonSerializerSettings? settings)
    {
        // Checked before the blank-body test, so a string caller gets an empty body back as it
        // came, not null.
        if (typeof(T) == typeof(string))
        {
            return (T)(object)body;
        }

        if (string.IsNullOrWhiteSpace(body))
        {
            // This is null for reference types and zero for numbers; for example, an empty answer
            // read as int gives 0.
            return default;
        }

        return JsonConvert.DeserializeObject<T>(body, settings);
    }

    /// <summary>
    /// Joins the route to the token's base address; with no token the url is taken as absolute.
    /// </summary>
    private static string GetAddress(string url, ServiceToken? serviceToken)
    {
        if (serviceToken == null)
        {
            return url;
        }

        // The join has exactly one '/', whether or not the base ends in one or the route starts
        // with one.
        return serviceToken.AccessToken.BaseUrl.TrimEnd('/') + "/" + url.TrimStart('/');
    }

    private static async Task<string> SendAsync(HttpMethod method, string url, string? jsonBody, ServiceToken? serviceToken)
    {
        var address = GetAddress(url, serviceToken);
        // Read once, so changing the flag during the call does not change what this call logs.
        var enhancedLogging = serviceToken?.EnableEnhancedLogging == true;
        // Started before the request is built, so ElapsedMilliseconds covers sending the request
        // and reading the whole body.
        var stopwatch = Stopwatch.StartNew();

        using var request = new HttpRequestMessage(method, address);
        if (serviceToken != null)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", serviceToken.AccessToken.Token);
            request.Headers.Add(SchoolIdHeader, serviceToken.LinkedUser.SchoolId.ToString());
            // These carry the linked user the call is made for, so one access token can act for
            // any of its LinkedUsers.
            request.Headers.Add(UserIdHeader, serviceToken.LinkedUser.UserId.ToString());
        }

        if (jsonBody != null)
        {
            request.Content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
        }

        // Declared outside the try so the code after it can use them; the catch always rethrows,
        // so both are assigned whenever control gets past it.
        HttpResponseMessage response;
        string responseBody;
        try
        {
            response = await HttpClient.SendAsync(request).ConfigureAwait(false);
            // The body is read before the status check so that a failure can log it and put it in
            // the exception.
            responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // No status code exists on this path; the original exception is rethrown unchanged
            // after logging.
            CreateTransactionLogger(AppEvent.FailedHttpTransaction, method, address, null, stopwatch, enhancedLogging, jsonBody, null)
                .Error(ex, "{Method} {Address} failed", method.Method, address);
            throw;
        }

        // Disposes the response on every way out, including the HttpRequestException thrown below.
        using (response)
        {
            if (!response.IsSuccessStatusCode)
            {
                CreateTransactionLogger(AppEvent.FailedHttpTransaction, method, address, (int)response.StatusCode, stopwatch, enhancedLogging, jsonBody, responseBody)
                    .Error("{Method} {Address} failed with {StatusCode}", method.Method, address, (int)response.StatusCode);
                // The status code is carried on the exception, so a caller can test for 401
                // without parsing the message.
                throw new HttpRequestException($"{method.Method} {address} failed with {(int)response.StatusCode} {response.ReasonPhrase}: {responseBody}", null, response.StatusCode);
            }

            CreateTransactionLogger(AppEvent.HttpTransaction, method, address, (int)response.StatusCode, stopwatch, enhancedLogging, jsonBody, responseBody)
                .Information("{Method} {Address} answered {StatusCode}", method.Method, address, (int)response.StatusCode);

            return responseBody;
        }
    }

    /// <summary>
    /// statusCode is null when no response arrived; ElapsedMilliseconds is taken at the moment the
    /// logger is built.
    /// </summary>
    private static ILogger CreateTransactionLogger(string eventName, HttpMethod method, string address, int? statusCode, Stopwatch stopwatch, bool enhancedLogging, string? requestBody, string? responseBody)
    {
        var logger = Logger.AppEvent(eventName)
            .ForContext("HttpMethod", method.Method)
            .ForContext("Address", address)
            .ForContext("StatusCode", statusCode)
            .ForContext("ElapsedMilliseconds", stopwatch.ElapsedMilliseconds);

        // Bodies are added only with enhanced logging. Either one can be null: a call with no
        // request body, or a call that got no response.
        if (enhancedLogging)
        {
            logger = logger
                .ForContext("RequestBody", requestBody)
                .ForContext("ResponseBody", responseBody);
        }

        return logger;
    }
}
