/*
 * Code-behind for a parents' evenings list page: the constructor binds the injected page model,
 * and list taps pass the tapped item to that model's command.
 */
using AppFramework.Pages.Base;
using Syncfusion.Maui.ListView;
using ParentApp.Core.Models.WebServices.Diary;
using ParentApp.Core.PageModels.Tabs.Modules.ParentsEvening;

namespace ParentApp.Pages.Tabs.Modules.ParentsEvening;

public partial class ParentsEveningsPage
{
    public ParentsEveningsPage(ParentsEveningsPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }

    private async void SfListView_OnItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        // The handler does nothing if the binding context is no longer this page model.
        if (BindingContext is not ParentsEveningsPageModel pageModel)
        {
            return;
        }

        // Taps on items that are not ParentsEveningDTO are ignored.
        if (e.DataItem is ParentsEveningDTO parentsEvening)
        {
            await pageModel.ParentsEveningTappedCommand.ExecuteAsync(parentsEvening);
        }
    }
}
