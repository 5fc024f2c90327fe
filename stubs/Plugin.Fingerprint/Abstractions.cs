// Stand-in for Plugin.Fingerprint's abstractions (IFingerprint and the request and result types),
// which are not served here. The IFingerprint of this machine answers as the plugin does on a
// device without biometrics: not available, and authentication fails with NotAvailable.
namespace Plugin.Fingerprint.Abstractions;

public interface IFingerprint
{
    Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);

    Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
}

public class AuthenticationRequestConfiguration
{
    public AuthenticationRequestConfiguration(string title, string reason)
    {
        Title = title;
        Reason = reason;
    }

    public string Title { get; }

    public string Reason { get; }
}

public class FingerprintAuthenticationResult
{
    public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;

    public FingerprintAuthenticationResultStatus Status { get; set; }
}

public enum FingerprintAuthenticationResultStatus
{
    Unknown,
    Succeeded,
    NotAvailable
}

internal sealed class NoBiometricSensorFingerprint : IFingerprint
{
    public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(false);

    public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default) =>
        Task.FromResult(new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.NotAvailable });
}
