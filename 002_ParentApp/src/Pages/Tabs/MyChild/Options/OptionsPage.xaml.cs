/*
 * Shows a list of options bound to OptionsPageModel, and forwards each tapped OptionDTO item to
 * the model's navigation command.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.PageModels.Tabs.MyChild.Options;
using Syncfusion.Maui.ListView;

namespace ParentApp.Pages.Tabs.MyChild.Options;

public partial class OptionsPage : ContentPageBase
{
    public OptionsPage(OptionsPageModel pageModel)
    {
        this.InitializeComponent();
        this.BindingContext = pageModel;
    }

    private async void SfListView_OnItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        // Taps are ignored unless the binding context is still an OptionsPageModel.
        if (this.BindingContext is not OptionsPageModel pageModel)
            return;

        // Tapped items of any other type do nothing.
        if (e.DataItem is OptionDTO option)
            await pageModel.NavigateOptionDetailsCommand.ExecuteAsync(option);
    }
}
