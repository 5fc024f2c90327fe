using System.Collections.Concurrent;
using System.Net;
using AppFramework.Core.Contracts.WebServices.Authentication;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.WebServices.Authentication;
using Newtonsoft.Json;

namespace AppFramework.Core.WebServices;

/// <summary>
/// Keeps each school's server address, asked of the directory server (route
/// api/v1/directory/schools/{schoolId}/baseAddress, see AuthenticationService) the first time or
/// when a refresh is asked for. A school that is not served gives null and is asked again next time.
/// </summary>
public class BaseAddressStore : IBaseAddressStore, IBaseAddressProvider
{
    private static readonly HttpClient HttpClient = new();

    private readonly AppFrameworkOptions _options;
    private readonly ConcurrentDictionary<(int SchoolId, UserType UserType), string> _baseAddresses = new();

    public BaseAddressStore(AppFrameworkOptions options)
    {
        _options = options;
    }

    public async Task<string> GetBaseAddressAsync(int schoolId, UserType userType = UserType.Parent, bool refresh = false)
    {
        var key = (schoolId, userType);
        if (!refresh && _baseAddresses.TryGetValue(key, out var cached))
        {
            return cached;
        }

        var baseAddress = await RequestBaseAddressAsync(schoolId, userType).ConfigureAwait(false);
        if (string.IsNullOrEmpty(baseAddress))
        {
            _baseAddresses.TryRemove(key, out _);
            return baseAddress;
        }

        _baseAddresses[key] = baseAddress;
        return baseAddress;
    }

    public string GetQUALEDORBaseAddress(int schoolId)
    {
        var baseAddress = GetBaseAddressAsync(schoolId).ConfigureAwait(false).GetAwaiter().GetResult();
        return baseAddress?.TrimEnd('/');
    }

    /// <summary>
    /// Null when the directory server answers 404 (the school is not served).
    /// </summary>
    private async Task<string?> RequestBaseAddressAsync(int schoolId, UserType userType)
    {
        var address = $"{_options.DirectoryServerAddress.TrimEnd('/')}/api/v1/directory/schools/{schoolId}/baseAddress?userType={userType}";
        using var response = await HttpClient.GetAsync(address).ConfigureAwait(false);
        if (response.StatusCode == HttpStatusCode.NotFound)
        {
            return null;
        }

        var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException($"GET {address} failed with {(int)response.StatusCode} {response.ReasonPhrase}: {body}", null, response.StatusCode);
        }

        return JsonConvert.DeserializeObject<string>(body);
    }
}
