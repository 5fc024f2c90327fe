/*
 * Requests Android's post-notifications runtime permission on API level 33 and later, and returns
 * without asking on older versions.
 */
namespace ParentApp.AppServices
{
    using Android;
    using Android.Content;
    using Android.OS;
    using AppFramework.Core.Contracts.AppServices;
    using AppFramework.Core.Extensions;
    using Microsoft.Maui.ApplicationModel;
    using Plugin.StoreReview;
    using ParentApp.Core.Contracts.AppServices;

    public class RemoteNotificationService : IRemoteNotificationService
    {
        public void RequestPermission()
        {
            string[] Permissions = { Manifest.Permission.PostNotifications };
            // Before API 33 this permission is not requested at runtime, so the method stops here.
            if ((int)Build.VERSION.SdkInt < 33)
            {
                return;
            }

            var current = Platform.CurrentActivity;

            bool success = current.CheckSelfPermission(Manifest.Permission.PostNotifications) == Android.Content.PM.Permission.Granted;

            // A request is made only when the permission is not yet granted; 2023 is the request
            // code returned to the activity's permission-result callback.
            if (success != true)
                Platform.CurrentActivity.RequestPermissions(Permissions, 2023);
        }

        public void SetBadgeCount(int badgeCount)
        {
        }
    }
}
