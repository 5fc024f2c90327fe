using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using ParentApp.Core.PageModels.Tabs.Modules.ClubsTrips;

namespace ParentApp.Pages.Tabs.Modules.ClubsTrips;

public partial class ClubsTripsPage : AppFramework.Pages.Base.ContentPageBase
{
	public ClubsTripsPage(ClubsTripsPageModel pageModel)
	{
		InitializeComponent();
		// Set after InitializeComponent so compiled x:DataType bindings resolve against this page
		// model.
		BindingContext = pageModel;
	}

	/// <summary>
	/// Async void because it is an event handler.
	/// </summary>
	private async void SfListView_OnItemTapped(object? sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
	{
		if (BindingContext is not ClubsTripsPageModel pageModel) return;

		// Waiting-list items are AvailableClubTripDTO: a tap offers to leave the waiting list (with
		// its confirm). Available and enrolled items open their details.
		if (e.DataItem is AvailableClubTripDTO waitingClub)
			await pageModel.RemoveFromWaitingListCommand.ExecuteAsync(waitingClub);
		else
			await pageModel.NavigateToDetailsCommand.ExecuteAsync(e.DataItem);
	}
}
