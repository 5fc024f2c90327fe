using AppFramework.Core.Contracts.AppServices;
using Microsoft.Extensions.Configuration;

namespace AppFramework.AppServices;

/// <summary>
/// Checks the app's version against the minimum version in the settings
/// ("AppFrameworkOptions:MinimumAppVersion", e.g. "2.3.0").
/// </summary>
public class AppInformationService : IAppInformationService
{
    private readonly IConfiguration _configuration;

    public AppInformationService(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    /// <summary>
    /// True when no minimum is set or the app's version is at least the minimum.
    /// </summary>
    public Task<bool> ValidateMinimumAppVersion()
    {
        var minimumAppVersion = _configuration["AppFrameworkOptions:MinimumAppVersion"];
        if (string.IsNullOrEmpty(minimumAppVersion))
        {
            return Task.FromResult(true);
        }

        return Task.FromResult(AppInfo.Current.Version >= Version.Parse(minimumAppVersion));
    }
}
