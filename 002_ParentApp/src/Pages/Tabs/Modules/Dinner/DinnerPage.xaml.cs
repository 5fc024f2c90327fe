/*
 * Shows the dinner menu list and passes each tapped day to the page model's command, after the
 * list's selection is cleared.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.Dinner;

namespace ParentApp.Pages.Tabs.Modules.Dinner;

public partial class DinnerPage : ContentPageBase
{
    /// <summary>
    /// The page is built in code by the parameterless constructor (DinnerPage.CodeLayout.xaml.cs).
    /// </summary>
    public DinnerPage(DinnerPageModel pageModel) : this()
    {
        BindingContext = pageModel;
    }

    private async void SfListViewDinnerMenu_OnItemTapped(object? sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        // Selection is cleared before any early return, so it is reset even when the tap is
        // ignored.
        this.SfListViewDinnerMenu.SelectedItem = null;

        if (BindingContext is not DinnerPageModel pageModel) return;

        // Tapped items that are not a DinnerSelectionDay do nothing.
        if (e.DataItem is Core.Models.Dinner.DinnerSelectionDay d)
        {
            await pageModel.DinnerDayTappedCommand.ExecuteAsync(d);
        }
    }
}
