namespace AppFramework.Core.Contracts.AppServices;

public interface IBiometricService
{
    bool IsBiometricOptionEnabled();

    void SetBiometricOptionEnabled(bool isEnabled);

    bool IsUserAskedBiometricOption();

    void SetUserAskedBiometricOption(bool isAsked);

    Task<bool> IsDeviceSupportsBiometricAuthenticationAsync();

    /// <summary>
    /// True when the user passed the device's biometric check.
    /// </summary>
    Task<bool> TryBiometricAuthenticateAsync();
}
