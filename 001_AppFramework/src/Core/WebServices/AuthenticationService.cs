using System.Text;
using AppFramework.Core.Contracts.WebServices.Authentication;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.WebServices.Authentication;
using Newtonsoft.Json;

namespace AppFramework.Core.WebServices;

/// <summary>
/// The framework's sign-in routes. All bodies are JSON.
///
/// Directory server (AppFrameworkOptions.DirectoryServerAddress):
///   GET  api/v1/directory/linkedSchools?email={email}
///        200: array of the school ids the email is linked to, e.g. [1, 2]; [] when none.
///   POST api/v1/directory/hashPassword            body: { "password": "..." }
///        200: string, the password's hash as the school servers keep and compare it.
///   GET  api/v1/directory/schools/{schoolId}/baseAddress?userType={Parent|Staff|Admin}
///        200: string, the absolute base address of the school's server (no trailing '/' needed);
///        404 when the school is not served.
///
/// School server (the base address above):
///   POST api/v1/authentication/token
///        body: { "username": "...", "password": "...", "isPasswordHashed": true,
///                "userType": "Parent" | "Staff" | "Admin", "schoolId": 1 }
///        (the app signs in with userType Parent and renews a stored account's token with Admin;
///        it always sends the hash, isPasswordHashed true)
///        200: { "token": "...", "expiresIn": seconds, "linkedUsers": [ { "schoolId": 1, "userId": 10 } ] }
///        401 when the username or password is wrong.
///   Every other call (ServiceExecutor) sends "Authorization: Bearer {token}" and the linked user's
///   "X-School-Id" and "X-User-Id" headers; a server answers 401 to an unknown or expired token.
/// </summary>
public class AuthenticationService : IAuthenticationService
{
    private static readonly HttpClient HttpClient = new();

    private readonly AppFrameworkOptions _options;

    public AuthenticationService(AppFrameworkOptions options)
    {
        _options = options;
    }

    public async Task<IEnumerable<int>> GetLinkedSchoolsAsync(string email)
    {
        var body = await SendAsync(HttpMethod.Get, DirectoryAddress($"api/v1/directory/linkedSchools?email={Uri.EscapeDataString(email)}"), null).ConfigureAwait(false);
        return JsonConvert.DeserializeObject<List<int>>(body) ?? new List<int>();
    }

    public async Task<string> GetHashedPasswordAsync(string password)
    {
        var body = await SendAsync(HttpMethod.Post, DirectoryAddress("api/v1/directory/hashPassword"), new { password }).ConfigureAwait(false);
        return JsonConvert.DeserializeObject<string>(body);
    }

    public async Task<AccessToken> GetAccessTokenAsync(string username, string password, bool isPasswordHashed, UserType userType, int schoolId, string baseAddress)
    {
        var request = new
        {
            username,
            password,
            isPasswordHashed,
            userType = userType.ToString(),
            schoolId
        };
        var body = await SendAsync(HttpMethod.Post, Join(baseAddress, "api/v1/authentication/token"), request).ConfigureAwait(false);
        var response = JsonConvert.DeserializeObject<TokenResponse>(body);

        return new AccessToken
        {
            Token = response.Token,
            ExpiresAt = DateTimeOffset.UtcNow.AddSeconds(response.ExpiresIn),
            BaseUrl = baseAddress,
            LinkedUsers = response.LinkedUsers ?? new List<LinkedUser>()
        };
    }

    private string DirectoryAddress(string route)
    {
        return Join(_options.DirectoryServerAddress, route);
    }

    private static string Join(string baseAddress, string route)
    {
        return baseAddress.TrimEnd('/') + "/" + route;
    }

    private static async Task<string> SendAsync(HttpMethod method, string address, object? body)
    {
        using var request = new HttpRequestMessage(method, address);
        if (body != null)
        {
            request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }

        using var response = await HttpClient.SendAsync(request).ConfigureAwait(false);
        var responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException($"{method.Method} {address} failed with {(int)response.StatusCode} {response.ReasonPhrase}: {responseBody}", null, response.StatusCode);
        }

        return responseBody;
    }

    private class TokenResponse
    {
        public string Token { get; set; }

        public int ExpiresIn { get; set; }

        public List<LinkedUser> LinkedUsers { get; set; }
    }
}
