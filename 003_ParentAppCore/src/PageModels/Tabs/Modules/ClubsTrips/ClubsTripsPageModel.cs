/*
 * Drives a clubs or trips screen whose kind comes from the "SelectedGroupType" navigation value
 * stored by ApplyQueryAttributes, so that call should come before InitializeAsync. InitializeAsync
 * sets the basket badge, refreshes the school configuration, picks the title, loads the available,
 * enrolled and waiting-list collections sorted by club name, and then reapplies the current
 * segment. SegmentedButtonChangedAsync turns the three collections into visibility flags and a
 * no-data message for whichever segment is shown. The commands open a running-balance details page
 * or the general details page, remove a waiting-list entry and reload, or open the shopping
 * basket.
 */
using System.Collections.ObjectModel;
using AppFramework.Core.PageModels.Base;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Models.ClubTrip;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using Syncfusion.Maui.Core;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Managers;

namespace ParentApp.Core.PageModels.Tabs.Modules.ClubsTrips;

public partial class ClubsTripsPageModel : PageModelBase
{
    #region Fields

    /// <summary>
    /// Injected services: page navigation and alerts, club and trip data calls, and the club-trip
    /// manager.
    /// </summary>
    private readonly IPageService _pageService;
    private readonly IClubsTripsDataServices _clubsTripsDataServices;
    private readonly IUserDataServices _userDataServices;
    private readonly IClubTripManager _clubTripManager;

    #endregion

    #region Properties

    /// <summary>
    /// Source of the shopping basket contents and the school configuration that the title, basket
    /// button and no-data text are read from.
    /// </summary>
    public IAppEnvironment AppEnvironment { get; }

    /// <summary>
    /// Set only in ApplyQueryAttributes; Clubs selects the club wording, and every other value
    /// takes the trips branches.
    /// </summary>
    private BRANELORGroupType _groupType;

    /// <summary>
    /// None while the basket is empty and Dot otherwise, evaluated once per InitializeAsync.
    /// </summary>
    private BadgeIcon _basketIcon;
    public BadgeIcon BasketIcon
    {
        get => _basketIcon;
        set
        {
            if (_basketIcon == value) return;
            _basketIcon = value;
            OnPropertyChanged(nameof(BasketIcon));
        }
    }

    /// <summary>
    /// True only while segment 0 (available items) is shown; segments 1 and 2 set it false.
    /// </summary>
    private bool _isShoppingBasketIconAvailable;
    public bool IsShoppingBasketIconAvailable
    {
        get => _isShoppingBasketIconAvailable;
        set
        {
            if (_isShoppingBasketIconAvailable == value) return;
            _isShoppingBasketIconAvailable = value;
            OnPropertyChanged(nameof(IsShoppingBasketIconAvailable));
        }
    }

    /// <summary>
    /// Replaced with a new collection on every load; ObservableCollection uses reference equality,
    /// so each reload raises the change notification.
    /// </summary>
    private ObservableCollection<QUALEDORAvailableClub> _availableClubs;
    public ObservableCollection<QUALEDORAvailableClub> AvailableClubs
    {
        get => _availableClubs;
        set
        {
            if (Equals(_availableClubs, value)) return;
            _availableClubs = value;
            OnPropertyChanged(nameof(AvailableClubs));
        }
    }

    private ObservableCollection<EnrolledClubTripDTO> _enrolledClubs;
    public ObservableCollection<EnrolledClubTripDTO> EnrolledClubs
    {
        get => _enrolledClubs;
        set
        {
            if (Equals(_enrolledClubs, value)) return;
            _enrolledClubs = value;
            OnPropertyChanged(nameof(EnrolledClubs));
        }
    }

    private ObservableCollection<AvailableClubTripDTO> _waitingList;
    public ObservableCollection<AvailableClubTripDTO> WaitingList
    {
        get => _waitingList;
        set
        {
            if (Equals(_waitingList, value)) return;
            _waitingList = value;
            OnPropertyChanged(nameof(WaitingList));
        }
    }

    /// <summary>
    /// Not changed in this class; InitializeAsync passes it back to SegmentedButtonChangedAsync so
    /// a reload keeps the segment the user was on.
    /// </summary>
    private int _segmentedButtonIndex;
    public int SegmentedButtonIndex
    {
        get => _segmentedButtonIndex;
        set
        {
            if (_segmentedButtonIndex == value) return;
            _segmentedButtonIndex = value;
            OnPropertyChanged(nameof(SegmentedButtonIndex));
        }
    }

    private bool _isAvailableClubsListVisible;
    public bool IsAvailableClubsListVisible
    {
        get => _isAvailableClubsListVisible;
        set
        {
            if (_isAvailableClubsListVisible == value) return;
            _isAvailableClubsListVisible = value;
            OnPropertyChanged(nameof(IsAvailableClubsListVisible));
        }
    }

    private bool _isEnrolledClubsListVisible;
    public bool IsEnrolledClubsListVisible
    {
        get => _isEnrolledClubsListVisible;
        set
        {
            if (_isEnrolledClubsListVisible == value) return;
            _isEnrolledClubsListVisible = value;
            OnPropertyChanged(nameof(IsEnrolledClubsListVisible));
        }
    }

    private bool _isWaitingListVisible;
    public bool IsWaitingListVisible
    {
        get => _isWaitingListVisible;
        set
        {
            if (_isWaitingListVisible == value) return;
            _isWaitingListVisible = value;
            OnPropertyChanged(nameof(IsWaitingListVisible));
        }
    }

    private bool _isNoDataVisible;
    public bool IsNoDataVisible
    {
        get => _isNoDataVisible;
        set
        {
            if (_isNoDataVisible == value) return;
            _isNoDataVisible = value;
            OnPropertyChanged(nameof(IsNoDataVisible));
        }
    }

    /// <summary>
    /// Compared ordinally, so a change in case alone still raises a notification.
    /// </summary>
    private string _noDataMessage;
    public string NoDataMessage
    {
        get => _noDataMessage;
        set
        {
            if (string.Equals(_noDataMessage, value, StringComparison.Ordinal)) return;
            _noDataMessage = value;
            OnPropertyChanged(nameof(NoDataMessage));
        }
    }

    private string _navigationTitle;
    public string NavigationTitle
    {
        get => _navigationTitle;
        set
        {
            if (string.Equals(_navigationTitle, value, StringComparison.Ordinal)) return;
            _navigationTitle = value;
            OnPropertyChanged(nameof(NavigationTitle));
        }
    }

    /// <summary>
    /// Holds the colour as the string supplied by the school configuration for clubs or trips.
    /// </summary>
    private string _noDataTextColor;
    public string NoDataTextColor
    {
        get => _noDataTextColor;
        set
        {
            if (string.Equals(_noDataTextColor, value, StringComparison.Ordinal)) return;
            _noDataTextColor = value;
            OnPropertyChanged(nameof(NoDataTextColor));
        }
    }

    /// <summary>
    /// Reset to 0 when the enrolled segment is shown; nothing else in this class sets it.
    /// </summary>
    private int _enrolledClubBadgeCount;
    public int EnrolledClubBadgeCount
    {
        get => _enrolledClubBadgeCount;
        set
        {
            if (_enrolledClubBadgeCount == value) return;
            _enrolledClubBadgeCount = value;
            OnPropertyChanged(nameof(EnrolledClubBadgeCount));
        }
    }

    private int _waitingClubBadgeCount;
    public int WaitingClubBadgeCount
    {
        get => _waitingClubBadgeCount;
        set
        {
            if (_waitingClubBadgeCount == value) return;
            _waitingClubBadgeCount = value;
            OnPropertyChanged(nameof(WaitingClubBadgeCount));
        }
    }

    /// <summary>
    /// Follows the online payment module flag after each configuration refresh.
    /// </summary>
    private bool _isShoppingBasketButtonVisible;
    public bool IsShoppingBasketButtonVisible
    {
        get => _isShoppingBasketButtonVisible;
        set
        {
            if (_isShoppingBasketButtonVisible == value) return;
            _isShoppingBasketButtonVisible = value;
            OnPropertyChanged(nameof(IsShoppingBasketButtonVisible));
        }
    }

    #endregion
    
    #region Constructors

    /// <summary>
    /// Only stores the injected dependencies; no data is loaded until InitializeAsync runs.
    /// </summary>
    public ClubsTripsPageModel(
        IPageService pageService,
        IAppEnvironment appEnvironment,
        IClubsTripsDataServices clubsTripsDataServices,
        IUserDataServices userDataServices,
        IClubTripManager clubTripManager)
    {
        AppEnvironment = appEnvironment;
        _pageService = pageService;
        _clubsTripsDataServices = clubsTripsDataServices;
        _userDataServices = userDataServices;
        _clubTripManager = clubTripManager;
    }

    #endregion

    #region Base Methods

    /// <summary>
    /// If the key is absent, _groupType keeps whatever value it already holds.
    /// </summary>
    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("SelectedGroupType"))
        {
            // The value must be an BRANELORGroupType, or the cast throws.
            _groupType = (BRANELORGroupType)query["SelectedGroupType"];
        }
    }

    public override async Task InitializeAsync()
    {
        if(AppEnvironment.ShoppingBasket.BasketItems.Count == 0)
        {
            BasketIcon = BadgeIcon.None;
        }
        else
        {
            BasketIcon = BadgeIcon.Dot;
        }

        // Refreshed before the payment flag, page titles and no-data messages are read, so they
        // reflect the current configuration.
        await AppEnvironment.SchoolConfiguration.RefreshAsync();

        IsShoppingBasketButtonVisible = AppEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentModuleEnabled;
        
        if (_groupType == BRANELORGroupType.Clubs)
        {
            // Matches the page entry whose Name is exactly "Clubs"; its Title replaces the literal
            // "Clubs" only when such an entry exists.
            var qualedorPage = AppEnvironment.SchoolConfiguration.AvailablePages.FirstOrDefault(m => m.Name.Equals("Clubs"));
            NavigationTitle = qualedorPage != null ? qualedorPage.Title : "Clubs";
        }
        else
        {
            var qualedorPage = AppEnvironment.SchoolConfiguration.AvailablePages.FirstOrDefault(m => m.Name.Equals("Trips"));
            NavigationTitle = qualedorPage != null ? qualedorPage.Title : "Trips";
        }

        // The three loads run one after another; available items are sorted by the ClubName inside
        // their nested DTO.
        var availableClubTrips = await _clubsTripsDataServices.GetAvailableClubsTripsAsync(_groupType);
        AvailableClubs = availableClubTrips.OrderBy(c => c.AvailableClubTripDTO.ClubName).ToObservableCollection();

        // Enrolled entries are sorted ascending by ClubName before being wrapped in a new
        // collection.
        var enrolledClubsTrips = await _clubsTripsDataServices.GetEnrolledClubsTripsAsync(_groupType);
        EnrolledClubs = enrolledClubsTrips.OrderBy(c => c.ClubName).ToObservableCollection();

        var clubWaitingList = await _clubsTripsDataServices.FindClubWaitingListAsync(_groupType);
        WaitingList = clubWaitingList.OrderBy(c => c.ClubName).ToObservableCollection();

        // Run after all three collections are replaced, because the visibility flags depend on
        // their counts.
        await SegmentedButtonChangedAsync(SegmentedButtonIndex);
    }
    
    #endregion

    #region Commands

    [RelayCommand]
    private async Task NavigateToDetailsAsync(object param)
    {
        // -1 means no running-balance club; only an id above 0 picks the wraparound-care route, so
        // an id of 0 also falls through to the general details page.
        var runningBalanceClubId = -1;
        var availableClub = param as QUALEDORAvailableClub;
        if (availableClub != null)
        {
            // Available items are tested on ChargeType, while enrolled items below are tested on
            // their Price value.
            if (availableClub.AvailableClubTripDTO.ChargeType.Equals("RunningBalance"))
            {
                runningBalanceClubId = availableClub.AvailableClubTripDTO.ClubID;
            }
        }
        else
        {
            // A parameter of neither type leaves the id at -1 and is passed unchanged to the
            // general details page.
            var enrolledClubTrip = param as EnrolledClubTripDTO;
            if (enrolledClubTrip != null && enrolledClubTrip.Price.Equals("RunningBalance"))
            {
                runningBalanceClubId = enrolledClubTrip.ClubID;
            }
        }

        // For example, an available club with ChargeType "RunningBalance" and ClubID 42 navigates
        // to WraparoundCareDetails with ClubId 42 and the current group type.
        if (runningBalanceClubId > 0)
        {
            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.WraparoundCareDetails}",
                new Dictionary<string, object> { { "ClubId", runningBalanceClubId }, { "DisplayedGroupType", _groupType } });
            return;
        }

        // The details page receives the tapped object itself, so this key holds either an
        // QUALEDORAvailableClub or an EnrolledClubTripDTO.
        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.ClubTripDetails}",
            new Dictionary<string, object> { { "selectedClubTrip", param }, { "DisplayedGroupType", _groupType } });
    }

    [RelayCommand]
    private async Task RemoveFromWaitingListAsync(AvailableClubTripDTO availableClubTripDTO)
    {
        // Built from the entry's ClubName so the confirmation names the club being left.
        var warningMessage = "Please confirm you want to be removed from the waiting list for " + availableClubTripDTO.ClubName + " ?";
        // Any answer other than Yes returns before the data service is called.
        if (!await _pageService.DisplayAlert("", warningMessage, "Yes", "No", AlertType.Warning))
        {
            return;
        }

        // The removal call runs inside IsBusyFor from the base page model.
        await IsBusyFor(async () =>
        {
            await _clubsTripsDataServices.RemoveFromClubWaitingListAsync(availableClubTripDTO.ClubID);
        });

        // Runs InitializeAsyncCommand only after the removal has finished, so the refetched lists
        // no longer include the entry.
        await InitializeAsyncCommand.ExecuteAsync(null);
    }

    /// <summary>
    /// Contains no awaits and completes synchronously; it reads Count on all three collections, so
    /// InitializeAsync must have loaded them first.
    /// </summary>
    [RelayCommand]
    private async Task SegmentedButtonChangedAsync(int index)
    {
        //Resets everything then find postion to display new view
        IsAvailableClubsListVisible = false;
        // All flags are cleared first so only the chosen segment's list or the no-data view ends
        // up visible.
        IsEnrolledClubsListVisible = false;
        IsWaitingListVisible = false;
        IsNoDataVisible = false;

        // The no-data text and colour are chosen by group type, not by segment.
        if (_groupType == BRANELORGroupType.Clubs)
        {
            NoDataMessage = AppEnvironment.SchoolConfiguration.QUALEDORClubsModuleNoDataMessage;
            NoDataTextColor = AppEnvironment.SchoolConfiguration.QUALEDORClubsModuleNoDataMessageColour;
        }
        else
        {
            NoDataMessage = AppEnvironment.SchoolConfiguration.QUALEDORTripsModuleNoDataMessage;
            NoDataTextColor = AppEnvironment.SchoolConfiguration.QUALEDORTripsModuleNoDataMessageColour;
        }

        // An index other than 0, 1 or 2 leaves every list and the no-data view hidden.
        switch (index)
        {
            case 0:
                // For example, an empty AvailableClubs hides the list and shows the no-data
                // message; three items show the list instead.
                IsAvailableClubsListVisible = AvailableClubs.Count > 0;
                IsNoDataVisible = AvailableClubs.Count == 0;
                IsShoppingBasketIconAvailable = true;
                break;
            case 1:
                // Opening the enrolled segment clears its badge; the waiting segment does the same
                // below.
                EnrolledClubBadgeCount = 0;
                IsEnrolledClubsListVisible = EnrolledClubs.Count > 0;
                IsNoDataVisible = EnrolledClubs.Count == 0;
                IsShoppingBasketIconAvailable = false;
                break;
            case 2:
                WaitingClubBadgeCount = 0;
                IsWaitingListVisible = WaitingList.Count > 0;
                IsNoDataVisible = WaitingList.Count == 0;
                IsShoppingBasketIconAvailable = false;
                break;
        }
    }

    /// <summary>
    /// Navigates without parameters; the basket page works from its own state.
    /// </summary>
    [RelayCommand]
    private async Task NavigateShoppingBasketAsync()
    {
        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.ShoppingBasket}");
    }

    #endregion
}
