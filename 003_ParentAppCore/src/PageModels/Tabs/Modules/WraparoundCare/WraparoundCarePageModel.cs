/*
 * Drives a three-tab wraparound care screen listing available clubs, enrolled clubs and the
 * waiting list. InitializeAsync sets the basket badge, refreshes school configuration, loads the
 * three lists sorted by club name, applies the current tab and picks a navigation title. The tab
 * handler maps the index to which list or no-data message is shown, so it needs the collections to
 * be loaded first. The commands open club details or the basket, or remove the user from a waiting
 * list and then reload everything through InitializeAsyncCommand.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models;
using ParentApp.Core.Models.ClubTrip;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using Syncfusion.Maui.Core;

namespace ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare;

public partial class WraparoundCarePageModel: PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IClubsTripsDataServices _clubsTripsDataServices;
    private ObservableCollection<QUALEDORAvailableClub> _availableClubs;
    private ObservableCollection<EnrolledClubTripDTO> _enrolledClubs;
    private ObservableCollection<AvailableClubTripDTO> _waitingList;

    public ObservableCollection<QUALEDORAvailableClub> AvailableClubs
    {
        get => _availableClubs;
        set
        {
            if (Equals(_availableClubs, value))
                return;
            _availableClubs = value;
            // Replacing any of the three lists also re-notifies SelectedIndexChangedAsyncCommand,
            // so bindings to that command are re-read. ObservableCollection does not override
            // Equals, so this guard only skips when the very same instance is assigned again.
            OnPropertyChanged(nameof(SelectedIndexChangedAsyncCommand));
            OnPropertyChanged();
        }
    }

    public ObservableCollection<EnrolledClubTripDTO> EnrolledClubs
    {
        get => _enrolledClubs;
        set
        {
            if (Equals(_enrolledClubs, value))
                return;
            _enrolledClubs = value;
            OnPropertyChanged(nameof(SelectedIndexChangedAsyncCommand));
            OnPropertyChanged();
        }
    }

    public ObservableCollection<AvailableClubTripDTO> WaitingList
    {
        get => _waitingList;
        set
        {
            if (Equals(_waitingList, value))
                return;
            _waitingList = value;
            OnPropertyChanged(nameof(SelectedIndexChangedAsyncCommand));
            OnPropertyChanged();
        }
    }

    private BadgeIcon _basketIcon;

    /// <summary>
    /// Gets or sets the shopping basket badge
    /// </summary>
    public BadgeIcon BasketIcon
    {
        get => _basketIcon;
        set
        {
            // BadgeIcon is compared by value, so assigning the same badge raises no notification.
            if (_basketIcon == value)
                return;

            _basketIcon = value;
            OnPropertyChanged(nameof(BasketIcon));
        }
    }


    private string _navigationTitle;

    /// <summary>
    ///     Title for the navigation
    /// </summary>
    public string NavigationTitle
    {
        get => _navigationTitle;
        set
        {
            if (string.Equals(_navigationTitle, value, StringComparison.Ordinal))
                return;

            _navigationTitle = value;
            OnPropertyChanged();
        }
    }

    private bool _isAvailableClubsListVisible;

    /// <summary>
    ///     Property to show/hide available clubs list
    /// </summary>
    public bool IsAvailableClubsListVisible
    {
        get => _isAvailableClubsListVisible;
        set
        {
            if (_isAvailableClubsListVisible == value)
                return;

            _isAvailableClubsListVisible = value;
            OnPropertyChanged();
        }
    }
    private bool _isEnrolledClubsListVisible;

    /// <summary>
    ///     Property to show/hide enrolled clubs list
    /// </summary>
    public bool IsEnrolledClubsListVisible
    {
        get => _isEnrolledClubsListVisible;
        set
        {
            if (_isEnrolledClubsListVisible == value)
                return;

            _isEnrolledClubsListVisible = value;
            OnPropertyChanged();
        }
    }
    private bool _isWaitingListClubsListVisible;

    /// <summary>
    ///     Property to show/hide waiting list clubs list
    /// </summary>
    public bool IsWaitingListClubsListVisible
    {
        get => _isWaitingListClubsListVisible;
        set
        {
            if (_isWaitingListClubsListVisible == value)
                return;

            _isWaitingListClubsListVisible = value;
            OnPropertyChanged();
        }
    }

    private bool _isNoDataVisible;

    /// <summary>
    ///     Property to show/hide NoData screen
    /// </summary>
    public bool IsNoDataVisible
    {
        get => _isNoDataVisible;
        set
        {
            if (_isNoDataVisible == value)
                return;

            _isNoDataVisible = value;
            OnPropertyChanged();
        }
    }

    private string _noDataMessage;

    /// <summary>
    ///     Message to be displayed if no data is available to display
    /// </summary>
    public string NoDataMessage
    {
        get => _noDataMessage;
        set
        {
            if (string.Equals(_noDataMessage, value, StringComparison.Ordinal))
                return;

            _noDataMessage = value;
            OnPropertyChanged();
        }
    }

    private string _noDataTextColor;

    /// <summary>
    ///     NoDataTextColor
    /// </summary>
    public string NoDataTextColor
    {
        get => _noDataTextColor;
        set
        {
            if (string.Equals(_noDataTextColor, value, StringComparison.Ordinal))
                return;

            _noDataTextColor = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Defaults to 0, so the first load shows the available clubs tab. The tab command never writes
    /// this field, so it holds whatever the binding last set.
    /// </summary>
    private int _selectedIndex;

    /// <summary>
    ///     Gets or sets the selected tab index
    /// </summary>
    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            if (_selectedIndex == value)
                return;

            _selectedIndex = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     Gets or sets the visibility of the shopping basket button
    /// </summary>
    public bool IsShoppingBasketButtonVisible
    {
        get => _isShoppingBasketButtonVisible;
        set
        {
            if (_isShoppingBasketButtonVisible == value)
                return;

            _isShoppingBasketButtonVisible = value;
            OnPropertyChanged();
        }
    }

    private bool _isShoppingBasketButtonVisible;

    public WraparoundCarePageModel(
        IPageService pageService,
        IAppEnvironment appEnvironment,
        IClubsTripsDataServices clubsTripsDataServices)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _clubsTripsDataServices = clubsTripsDataServices;
    }

    public override async Task InitializeAsync()
    {
        // The badge only marks whether the basket has any items: an empty basket gives None, and
        // one or five items both give Dot.
        BasketIcon = _appEnvironment.ShoppingBasket.BasketItems.Count == 0
            ? BadgeIcon.None
            : BadgeIcon.Dot;

        // Awaited before the reads of the payment flag, no-data text and AvailablePages below, so
        // all of them come from the refreshed configuration.
        await _appEnvironment.SchoolConfiguration.RefreshAsync();

        IsShoppingBasketButtonVisible = _appEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentModuleEnabled;

        // Available clubs are sorted by the nested DTO's ClubName. The enrolled and waiting lists
        // below are sorted by their own ClubName. All three calls use the same group type and -1
        // argument.
        var clubs = await _clubsTripsDataServices.GetAvailableClubsTripsAsync(BRANELORGroupType.WraparoundCare, -1);
        AvailableClubs = clubs
            .OrderBy(c => c.AvailableClubTripDTO.ClubName)
            .ToObservableCollection();

        var enrolled = await _clubsTripsDataServices.GetEnrolledClubsTripsAsync(BRANELORGroupType.WraparoundCare, -1);
        EnrolledClubs = enrolled
            .OrderBy(c => c.ClubName)
            .ToObservableCollection();

        var waitingList = await _clubsTripsDataServices.FindClubWaitingListAsync(BRANELORGroupType.WraparoundCare, -1);
        WaitingList = waitingList
            .OrderBy(c => c.ClubName)
            .ToObservableCollection();

        // Called directly rather than through the command, so visibility is recomputed right after
        // the lists are assigned, using the stored SelectedIndex.
        SelectedIndexChangedAsync(SelectedIndex);

        // The name match is ordinal and case-sensitive. When no page matches, the title falls back
        // to the literal "Wraparound Care".
        var page =
            _appEnvironment.SchoolConfiguration.AvailablePages.FirstOrDefault(m =>
                m.Name.Equals("WraparoundCareClubs"));
        NavigationTitle = page != null ? page.Title : "Wraparound Care" ;
    }

    /// <summary>
    ///     Navigate to page based on the club association status 
    /// </summary>
    /// <param name="club"></param>
    /// <returns></returns>
    [RelayCommand]
    private async Task NavigateToDetailsAsync(object club)
    {
        // These defaults stand if club is neither handled type: the method then goes to
        // WraparoundCareDetails with ClubId -1.
        bool isClubDetailsPage = true;
        int selectedClubId = -1;

        if (club is QUALEDORAvailableClub branelorAvailableClub)
        {
            // Ordinal, case-sensitive match. A ChargeType of "RunningBalance" keeps the flag true
            // and opens WraparoundCareDetails with just the id. Any other value, "runningbalance"
            // included, opens ClubTripDetails with the whole object.
            if (!branelorAvailableClub.AvailableClubTripDTO.ChargeType.Equals("RunningBalance"))
                isClubDetailsPage = false;

            selectedClubId = branelorAvailableClub.AvailableClubTripDTO.ClubID;
        }
        else if (club is EnrolledClubTripDTO enrolledClubTripDto)
        {
            // For enrolled entries the Price string, not a charge type, is compared against
            // "RunningBalance".
            if (!enrolledClubTripDto.Price.Equals("RunningBalance"))
                isClubDetailsPage = false;

            selectedClubId = enrolledClubTripDto.ClubID;
        }

        if (!isClubDetailsPage)
        {
            // The original object is passed unchanged under "selectedClubTrip", so the target page
            // receives either a QUALEDORAvailableClub or an EnrolledClubTripDTO.
            var navigationParameters = new Dictionary<string, object>{{ "selectedClubTrip", club }};
            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.ClubTripDetails}", navigationParameters);
        }
        else
        {
            var navigationParameters = new Dictionary<string, object> { { "ClubId", selectedClubId } };
            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.WraparoundCareDetails}", navigationParameters);
        }
    }

   /// <summary>
   ///     SelectedIndexChangedAsync
   /// </summary>
   /// <param name="index"></param>
   /// <returns></returns>
    [RelayCommand]
    private void SelectedIndexChangedAsync(int index)
    {
        // The no-data text and colour are re-read from configuration on every tab change, so a
        // configuration refresh shows up on the next switch.
        NoDataMessage = _appEnvironment.SchoolConfiguration.QUALEDORWraparoundcareClubsModuleNoDataMessage;
        NoDataTextColor = _appEnvironment.SchoolConfiguration.QUALEDORWraparoundcareClubsModuleNoDataMessageColour;

        // Visibility is first set from the index alone, and then the branch below overrides the
        // chosen tab. For example, with index 1 and no enrolled clubs, IsEnrolledClubsListVisible
        // goes true then false and IsNoDataVisible becomes true. Because the setters raise change
        // events, the brief true is also notified.
        IsAvailableClubsListVisible = index == 0;
        IsEnrolledClubsListVisible = index == 1;
        IsWaitingListClubsListVisible = index == 2;

        if (index == 0)
        {
            IsNoDataVisible = AvailableClubs.Count == 0;
            IsAvailableClubsListVisible = AvailableClubs.Count>0;
        }
        else if (index == 1)
        {
            IsNoDataVisible = EnrolledClubs.Count == 0;
            IsEnrolledClubsListVisible = EnrolledClubs.Count > 0;
        }
        else
        {
            IsNoDataVisible = WaitingList.Count == 0;
            IsWaitingListClubsListVisible = WaitingList.Count>0;
        }
    }

   /// <summary>
   ///     NAvigate shooping basket page
   /// </summary>
   /// <returns></returns>
    [RelayCommand]
    private async Task NavigateShoppingBasketAsync()
    {
        // The route is prefixed with "/", as in the other navigation calls in this class.
        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.ShoppingBasket}");
    }

    /// <summary>
    ///     On the user pressed remove from waiting list button
    /// </summary>
    /// <param name="availableClubTripDTO"></param>
    /// <returns></returns>
    [RelayCommand]
    private async Task RemoveFromWaitingListAsync(AvailableClubTripDTO availableClubTripDTO)
    {
        // The club name is embedded so the user can see which waiting list they are leaving.
        var confirmationMessage = $"Please confirm you want to be removed from the waiting list for {availableClubTripDTO.ClubName} ?";

        // An empty string is passed as the alert title. Choosing "No" returns false and leaves
        // everything unchanged.
        bool confirmationResult = await _pageService.DisplayAlert(string.Empty, confirmationMessage, "Yes", "No");
        if (!confirmationResult)
            return;

        // The removal is awaited before the reload, so the refreshed waiting list no longer
        // contains the club if the service removed it.
        await IsBusyFor(async ()=> { await _clubsTripsDataServices.RemoveFromClubWaitingListAsync(availableClubTripDTO.ClubID);});
        // Reloads through the command rather than a direct call. This refetches all three lists,
        // refreshes configuration and reapplies tab visibility with the current SelectedIndex.
        await InitializeAsyncCommand.ExecuteAsync(null);
    }
}
