namespace PhoneHost;

/// <summary>
/// Syncfusion's popup and list view (stand-ins under stubs/, as the package is not served here):
/// which popups are open, and a list view's items with their taps.
/// </summary>
static class SyncfusionViews
{
    // TODO(issue 9): read the open SfPopups and SfListView items through the stand-ins' own
    // members once stubs/Syncfusion.Maui.Popup and stubs/Syncfusion.Maui.ListView land on main.
    public static IEnumerable<View> OpenPopups() => Array.Empty<View>();

    public static bool ReadList(Element element, ScreenNode node, ScreenReader reader) => false;
}
