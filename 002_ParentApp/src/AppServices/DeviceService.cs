/*
 * Reads the Android secure-settings device identifier through the application context's content
 * resolver and returns it as a string.
 */
namespace ParentApp.AppServices
{
    using AppFramework.AppServices;
    using Android.App;
    using Android.Provider;
    using ParentApp.Core.Contracts.AppServices;

    public class DeviceService : IDeviceService
    {
        public string GetDeviceId()
        {
            return Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);
        }
    }
}
