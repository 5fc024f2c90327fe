using Syncfusion.Maui.ListView;
using Syncfusion.Maui.Popup;

namespace PhoneHost;

/// <summary>
/// Syncfusion's popup and list view (stand-ins under stubs/, the package not being served here):
/// which popups are open over the page, and a list view's items.
/// </summary>
static class SyncfusionViews
{
    /// <summary>The popups and sheets open now, the last opened last.</summary>
    public static IEnumerable<View> OpenPopups() => SfPopup.OpenPopups.ToList();

    /// <summary>Closes an open popup or sheet (as the phone's back button does).</summary>
    public static void Close(View popup) => ((SfPopup)popup).IsOpen = false;

    /// <summary>
    /// An SfListView prints as a list whose items are its own item views (made from its templates;
    /// a tap on one runs the list's item tap through the item's tap gesture).
    /// </summary>
    public static bool ReadList(Element element, ScreenNode node, ScreenReader reader)
    {
        if (element is not SfListView listView)
        {
            return false;
        }
        var list = node.Add(new ScreenNode("list", listView));
        if (listView.Content is not null)
        {
            reader.Walk(listView.Content, list);
        }
        var count = 0;
        foreach (var item in list.DescendantsAndSelf().Where(item => item.Element?.GetType().DeclaringType == typeof(SfListView)).ToList())
        {
            var selected = listView.SelectedItems?.Contains(item.Element!.BindingContext) == true;
            item.Line = "item" + (selected ? " (selected)" : string.Empty) + item.Line["tappable".Length..];
            count++;
        }
        list.Line = $"list ({count} items)";
        return true;
    }
}
