using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.WebServices.ServiceExecutor;

/// <summary>
/// Calls a school's server. Routes are relative to the token's AccessToken.BaseUrl (a leading '/'
/// is allowed); the token is sent as a bearer token with the linked user's school and user id.
/// Bodies go out and come back as JSON; a string result is the raw response body. A status other
/// than success throws an HttpRequestException carrying the status code.
/// </summary>
public interface IServiceExecutor
{
    Task<string> GetAsync(string url, ServiceToken serviceToken);

    Task<T> GetAsync<T>(string url, ServiceToken serviceToken);

    /// <summary>
    /// As GetAsync&lt;T&gt;, reading dates written in any of the date formats the servers use
    /// (ISO, or day/month/year).
    /// </summary>
    Task<T> GetAsyncDateTimeConverter<T>(string url, ServiceToken serviceToken);

    /// <summary>
    /// GET of an absolute address, with no token.
    /// </summary>
    Task<string> GetAnonymousAsync(string url);

    Task<string> PostAsync(string url, ServiceToken serviceToken);

    Task<TResponse> PostAsync<TResponse>(string url, ServiceToken serviceToken);

    Task<string> PostAsync<TRequest>(string url, TRequest body, ServiceToken serviceToken);

    Task<TResponse> PostAsync<TRequest, TResponse>(string url, TRequest body, ServiceToken serviceToken);

    /// <summary>
    /// DELETE with the id as the JSON body.
    /// </summary>
    Task DeleteAsync(string url, int id, ServiceToken serviceToken);
}
