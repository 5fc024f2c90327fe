/*
 * Fetches the selected child's parents' evenings while the page shows as busy. When the list is
 * empty it sets a no-data message that names the child. It then records a visit to this page as
 * user activity without waiting for it, and only logs a failure there. Tapping an evening
 * navigates to the bookings route with that evening as a parameter.
 */
using System.Collections.ObjectModel;
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Diary;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.Diary;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;

namespace ParentApp.Core.PageModels.Tabs.Modules.ParentsEvening;

/// <summary>
/// Lists the selected child's parents' evenings; tapping one opens its bookings.
/// </summary>
public partial class ParentsEveningsPageModel : PageModelBase
{
    readonly IPageService _pageService;
    readonly IAppEnvironment _appEnvironment;
    readonly IParentsEveningDataServices _parentsEveningDataServices;
    readonly IUserDataServices _userDataServices;

    private ObservableCollection<ParentsEveningDTO> _parentsEvenings;
    public ObservableCollection<ParentsEveningDTO> ParentsEvenings
    {
        get => _parentsEvenings;
        set => SetProperty(ref _parentsEvenings, value);
    }

    private string _noDataMessage;
    public string NoDataMessage
    {
        get => _noDataMessage;
        set => SetProperty(ref _noDataMessage, value);
    }

    public ParentsEveningsPageModel(IPageService pageService, IAppEnvironment appEnvironment, IParentsEveningDataServices parentsEveningDataServices, IUserDataServices userDataServices)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _parentsEveningDataServices = parentsEveningDataServices;
        _userDataServices = userDataServices;
    }

    public override async Task InitializeAsync()
    {
        try
        {
            await IsBusyFor(async () =>
            {
                // The service result is copied into an ObservableCollection, and assigning it
                // through the property notifies the bound list.
                ParentsEvenings = (await _parentsEveningDataServices.FindStudentParentsEveningsAsync()).ToObservableCollection();
            });

            // The message is shown below the list, so it is set only when there is nothing to list.
            NoDataMessage = ParentsEvenings.Any() ? string.Empty : "No data for " + _appEnvironment.SelectedUser.SelectedStudent.FullName + ".";
        }
        catch (Exception ex)
        {
            // Errors from the load or from building the message are only logged; NoDataMessage
            // then keeps its previous value.
            LogException(ex);
        }

        // Runs after the load whether it succeeded or threw, and is not awaited, so the page is
        // never held up by it.
        _userDataServices.SaveUserActivityAsync(QUALEDORUserActivityType.ParentsEveningPage).SafeFireAndForget(onException: ex =>
        {
            LogException(ex);
        });
    }

    [RelayCommand]
    private async Task ParentsEveningTappedAsync(ParentsEveningDTO parentsEvening)
    {
        // The key must match the one read in ParentsEveningBookingsPageModel.ApplyQueryAttributes.
        var parameters = new Dictionary<string, object> { { "parentsEvening", parentsEvening } };
        await _pageService.NavigateToAsync(BRANELORNavigationRoute.ParentsEveningBookings, parameters);
    }
}
