using System.Runtime.CompilerServices;
using AppFramework.Pages.Base;
using Syncfusion.Maui.ListView;
using ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare;

namespace ParentApp.Pages.Tabs.Modules.WraparoundCare;

public partial class WraparoundCarePage : ContentPageBase
{
    public WraparoundCarePage(ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare.WraparoundCarePageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }

    /// <summary>
    /// Async void because it is an event handler.
    /// </summary>
    private async void SfListView_OnItemTapped(object? sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        // Returns quietly when the binding context is not this page model.
        if (BindingContext is not WraparoundCarePageModel pageModel) return;

        // Waiting-list items are AvailableClubTripDTO: a tap offers to leave the waiting list (with
        // its confirm). Available and enrolled clubs open their details.
        if (e.DataItem is ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips.AvailableClubTripDTO waitingClub)
            await pageModel.RemoveFromWaitingListCommand.ExecuteAsync(waitingClub);
        else
            // Navigate to club details with club object
            await pageModel.NavigateToDetailsCommand.ExecuteAsync(e.DataItem);
    }
}
