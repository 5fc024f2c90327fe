// Stand-in for Android's Android.App.Activity and Application (Mono.Android, part of the Android
// workload, which is not installed here). A plain stand-in: a permission request is kept in
// RequestedPermissions for the phone host to answer.
using Android.Content;

namespace Android.App;

public class Activity : Context
{
    public List<(string[] Permissions, int RequestCode)> RequestedPermissions { get; } = new();

    public void RequestPermissions(string[] permissions, int requestCode)
    {
        RequestedPermissions.Add((permissions, requestCode));
    }
}

public class Application : Context
{
    public static Context Context { get; } = new Context();
}
