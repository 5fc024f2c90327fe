// Stand-in for Android's Android.Manifest (Mono.Android, part of the Android workload, which is not
// installed here). The phone is the host: these are the names the app's services ask for.
namespace Android;

public static class Manifest
{
    public static class Permission
    {
        public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
    }
}
