// Stand-in for Android's Android.Content.Context and ContentResolver (Mono.Android, part of the
// Android workload, which is not installed here). A plain stand-in: permissions are granted only
// when the phone host adds them to GrantedPermissions; RequestPermissions keeps what was asked.
namespace Android.Content
{
    public class Context
    {
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public HashSet<string> GrantedPermissions { get; } = new();

        public PM.Permission CheckSelfPermission(string permission) =>
            GrantedPermissions.Contains(permission) ? PM.Permission.Granted : PM.Permission.Denied;
    }

    public class ContentResolver
    {
        internal Dictionary<string, string> SecureSettings { get; } = new();
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}
