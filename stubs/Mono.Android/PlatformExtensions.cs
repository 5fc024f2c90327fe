// Stand-in for Platform.CurrentActivity, which MAUI's Microsoft.Maui.ApplicationModel.Platform
// has only on Android (the Android workload is not installed here). Given as a C# 14 static
// extension member on MAUI's own Platform class, so callers keep writing Platform.CurrentActivity.
// The phone host sets the activity it stands for; until then there is none (null), as on Android
// before an activity starts.
using Android.App;

namespace Microsoft.Maui.ApplicationModel;

public static class PlatformExtensions
{
    private static Activity _currentActivity;

    extension(Platform)
    {
        public static Activity CurrentActivity
        {
            get => _currentActivity;
            set => _currentActivity = value;
        }
    }
}
