// Stand-in for Plugin.Fingerprint, which is not served here. A plain stand-in: it keeps the
// resolver of the current Android activity that the app hands it.
using Android.App;

namespace Plugin.Fingerprint;

public static class CrossFingerprint
{
    private static Func<Activity> _currentActivityResolver;

    public static void SetCurrentActivityResolver(Func<Activity> resolver)
    {
        _currentActivityResolver = resolver;
    }
}
