using ParentApp.Core.Models.Dinner;

namespace ParentApp.Pages.Tabs.Modules.Dinner;

/// <summary>
/// Picks the row for a day of the dinner week: a locked day with no meal is disabled, a day with a
/// meal shows it (locked or not), any other day asks for a choice.
/// </summary>
public class DinnerMenuTemplateSelector : DataTemplateSelector
{
    public DataTemplate DisabledDateTemplate { get; set; }
    public DataTemplate SelectedLockedMenuTemplate { get; set; }
    public DataTemplate SelectedMenuTemplate { get; set; }
    public DataTemplate SelectMenuTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        var day = (DinnerSelectionDay)item;

        if (day.SelectedDinnerMenu == null)
        {
            return day.IsLocked ? DisabledDateTemplate : SelectMenuTemplate;
        }

        return day.IsLocked ? SelectedLockedMenuTemplate : SelectedMenuTemplate;
    }
}
