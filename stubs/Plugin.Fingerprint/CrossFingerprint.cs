// Stand-in for Plugin.Fingerprint, which is not served here. A plain stand-in: it keeps the
// resolver of the current Android activity that the app hands it, and its Current is this
// machine's, which has no biometric sensor (see Abstractions.cs).
using Android.App;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint;

public static class CrossFingerprint
{
    private static Func<Activity> _currentActivityResolver;

    public static IFingerprint Current { get; set; } = new NoBiometricSensorFingerprint();

    public static void SetCurrentActivityResolver(Func<Activity> resolver)
    {
        _currentActivityResolver = resolver;
    }
}
