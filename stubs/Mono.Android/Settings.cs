// Stand-in for Android's Android.Provider.Settings (Mono.Android, part of the Android workload,
// which is not installed here). Secure settings are kept in the content resolver; the phone host
// puts its device's id under AndroidId with PutString, as Android's own settings provider would.
using Android.Content;

namespace Android.Provider;

public static class Settings
{
    public static class Secure
    {
        public const string AndroidId = "android_id";

        public static string GetString(ContentResolver resolver, string name) =>
            resolver.SecureSettings.TryGetValue(name, out var value) ? value : null;

        public static bool PutString(ContentResolver resolver, string name, string value)
        {
            resolver.SecureSettings[name] = value;
            return true;
        }
    }
}
