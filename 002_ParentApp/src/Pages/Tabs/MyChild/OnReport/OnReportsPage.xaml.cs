/*
 * Shows on-report entries in a list, binding the injected page model, and hands a tapped row's
 * OnReportDTO to the model's navigation command to open its details.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.Models.WebServices.Administration.Students;
using ParentApp.Core.PageModels.Tabs.MyChild.OnReport;
using Syncfusion.Maui.ListView;

namespace ParentApp.Pages.Tabs.MyChild.OnReport;

public partial class OnReportsPage : ContentPageBase
{
    public OnReportsPage(OnReportsPageModel pageModel)
    {
        InitializeComponent();

        BindingContext = pageModel;
    }

    private async void SfListView_OnItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        // A tap does nothing unless the binding context is this page model and the tapped item is
        // an OnReportDTO.
        if (BindingContext is not OnReportsPageModel pageModel)
        {
            return;
        }

        if (e.DataItem is OnReportDTO dto)
        {
            await pageModel.NavigateOnReportDetailsCommand.ExecuteAsync(dto);
        }
    }
}
