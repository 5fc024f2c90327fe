/*
 * The two stored flags default to false, so a fresh install, or one after the persistence
 * service's Clear, reads as biometrics off and the user not yet asked. Device support and the
 * check itself are asked of the fingerprint plugin on each call and are not stored. The flags and
 * the device calls do not depend on each other, so callers decide when to ask and what to save.
 */
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Contracts.Persistence;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace AppFramework.AppServices;

/// <summary>
/// Sign-in with the device's biometrics through Plugin.Fingerprint. The user's choices (whether
/// biometrics are on, whether the user was asked) are kept in the persisted settings.
/// </summary>
public class BiometricService : IBiometricService
{
    /// <summary>
    /// These keys name the stored values. Renaming either one leaves the earlier choice unread, so
    /// it reads back as false.
    /// </summary>
    private const string BiometricOptionEnabledKey = "BiometricOptionEnabled";
    private const string UserAskedBiometricOptionKey = "UserAskedBiometricOption";

    private readonly IPersistenceService _persistenceService;

    public BiometricService(IPersistenceService persistenceService)
    {
        _persistenceService = persistenceService;
    }

    public bool IsBiometricOptionEnabled()
    {
        return _persistenceService.Get(BiometricOptionEnabledKey, false);
    }

    public void SetBiometricOptionEnabled(bool isEnabled)
    {
        _persistenceService.Set(BiometricOptionEnabledKey, isEnabled);
    }

    public bool IsUserAskedBiometricOption()
    {
        return _persistenceService.Get(UserAskedBiometricOptionKey, false);
    }

    public void SetUserAskedBiometricOption(bool isAsked)
    {
        _persistenceService.Set(UserAskedBiometricOptionKey, isAsked);
    }

    public Task<bool> IsDeviceSupportsBiometricAuthenticationAsync()
    {
        return CrossFingerprint.Current.IsAvailableAsync();
    }

    public async Task<bool> TryBiometricAuthenticateAsync()
    {
        var request = new AuthenticationRequestConfiguration("Sign in", "Confirm it is you");
        // The plugin shows the device's own prompt with this title and reason, and the task
        // completes once the user answers or cancels.
        var result = await CrossFingerprint.Current.AuthenticateAsync(request);

        // Only a passed check gives true. A cancel, a failure or a fallback gives false.
        return result.Authenticated;
    }
}
