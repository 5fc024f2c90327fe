using Microsoft.AppCenter.Analytics;

namespace ParentApp.Pages.Tabs.Modules.WraparoundCare;

/// <summary>
/// The app services WraparoundCareDetailsPage reports to as it appears and leaves.
/// </summary>
internal static class AppServices
{
    /// <summary>
    /// App events with their named values, sent to App Center analytics (which MauiProgram starts).
    /// </summary>
    internal static class Analytics
    {
        public static void TrackEvent(string name, EventProperties properties)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent(name, properties);
        }
    }

    /// <summary>
    /// Whether the page's action data is to be refreshed; the page clears it on leaving.
    /// </summary>
    internal static class ActionDataStore
    {
        public static bool RefreshData { get; set; }
    }
}
