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
}
