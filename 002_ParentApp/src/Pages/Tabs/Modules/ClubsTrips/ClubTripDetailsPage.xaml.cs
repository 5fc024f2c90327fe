/*
 * Sets the injected ClubTripDetailsPageModel as BindingContext after the XAML loads, so
 * ContentPageBase runs its initialize and stop steps.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.ClubsTrips;

namespace ParentApp.Pages.Tabs.Modules.ClubsTrips;

public partial class ClubTripDetailsPage : ContentPageBase
{
    public ClubTripDetailsPage(ClubTripDetailsPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
