using Syncfusion.Maui.ListView;

namespace ParentApp.Pages.Tabs.Modules.Dinner;

public static class ListViewHelper
{
    /// <summary>
    /// Called once per process for the dinner week list. The SfListView here creates a view for
    /// every item of its source, so there is no item buffer to enlarge and nothing is changed.
    /// </summary>
    public static void IncreaseSourceBuffer(SfListView listView)
    {
    }
}
