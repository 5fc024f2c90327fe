using Microsoft.AppCenter.Analytics;

namespace ParentApp.AppServices
{
    /// <summary>
    /// Sends an app event with its named values to App Center analytics, which MauiProgram starts.
    /// </summary>
    public static class Analytics
    {
        public static void TrackEvent(string name, EventProperties properties)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(name, properties);
        }
    }
}
