/*
 * Logs an analytics event tagged with the page model's navigation title whenever the page appears,
 * and clears the shared action data store's refresh flag when it disappears.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.Helpers;
using ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare;

namespace ParentApp.Pages.Tabs.Modules.WraparoundCare;

public partial class WraparoundCareDetailsPage : ContentPageBase
{
    /// <summary>
    /// The cast throws if BindingContext holds another type.
    /// </summary>
    private WraparoundCareDetailsPageModel ViewModel => (WraparoundCareDetailsPageModel)BindingContext;

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // The null-forgiving operator only silences the compiler warning.
        AppServices.Analytics.TrackEvent(AnalyticEvents.WraparoundCarePage, new Microsoft.AppCenter.Analytics.EventProperties { { "Club Type", ViewModel.NavigationTitle! } });
    }

    protected override void OnDisappearing()
    {
        AppServices.ActionDataStore.RefreshData = false;

        base.OnDisappearing();
    }
}
