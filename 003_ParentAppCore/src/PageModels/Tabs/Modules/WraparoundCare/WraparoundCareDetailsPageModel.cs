/*
 * Backs the details screen for one club: it loads the club's charges, schedule and outstanding
 * balance, paints a calendar of day states, and turns the user's day taps into bookings or
 * removals. ApplyQueryAttributes runs first and sets _clubId and the mode flags from the
 * navigation query. InitializeAsync then picks one of three paths: keep the current state, resume
 * a pending booking after a quick checkout, or rebuild everything through
 * SetupDataStructuresAsync. CalendarDayTappedAsync edits SelectedSessions, RemovedSessions and
 * SpecialDays together, and BookSessionsAsync reads those collections to enrol, price, save or
 * send the user to checkout. After a save the same state is cleared and reloaded.
 */
using System.Collections.ObjectModel;
using System.Linq;
using AppFramework.Core.Models.Controls;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
using ParentApp.Core.ViewModels.Store;
using IDocumentService = AppFramework.Core.Contracts.AppServices.IDocumentService;
using PageModelBase = AppFramework.Core.PageModels.Base.PageModelBase;

namespace ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare;

public partial class WraparoundCareDetailsPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IDocumentService _documentService;
    private readonly IClubsTripsDataServices _clubsTripsDataServices;
    private readonly IUserDataServices _userDataServices;
    private readonly IPaymentsDataServices _paymentsDataServices;
    /// <summary>
    /// Set when the query carries QuickCheckoutResult. It makes InitializeAsync re-run
    /// BookSessionsAsync with the pending selections, skips the consent and confirmation prompts
    /// there, and is cleared once the schedule is saved.
    /// </summary>
    private bool _isQuickTopup;
    /// <summary>
    /// Taken from the outstandingBalance query value and then from ClubId. Because ClubId is read
    /// second, it wins when both are present. SetupDataStructuresAsync only fetches club details
    /// when this value is positive.
    /// </summary>
    private int _clubId;
    /// <summary>
    /// Worked out in SetupDataStructuresAsync from ClubInformation.StudentIDs and replaced by
    /// EnrolAsync's result in BookSessionsAsync. It decides whether booking must enrol the student
    /// first.
    /// </summary>
    private bool _isStudentEnrolled;
    /// <summary>
    /// Only carried through to the page service as QuickCheckOutGroupType when the user leaves for
    /// checkout. A query without DisplayedGroupType keeps the previous value.
    /// </summary>
    private BRANELORGroupType? _displayedGroupType;

    /// <summary>
    /// Stores the injected services and starts with empty selection collections. The top-up
    /// button's visibility is fixed here from the school's online payment module flag.
    /// </summary>
    public WraparoundCareDetailsPageModel(IPageService pageService,
        IAppEnvironment appEnvironment,
        IDocumentService documentService,
        IClubsTripsDataServices clubsTripsDataServices,
        IUserDataServices userDataServices,
        IPaymentsDataServices paymentsDataServices)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _documentService = documentService;
        _clubsTripsDataServices = clubsTripsDataServices;
        _userDataServices = userDataServices;
        _paymentsDataServices = paymentsDataServices;
        SelectedSessions = new ObservableCollection<SessionDaySelection>();
        RemovedSessions = new ObservableCollection<SessionDaySelection>();
        IsTopUpButtonVisible = appEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentModuleEnabled;
    }

    #region Binding Properties

    private string _navigationTitle;
    /// <summary>
    /// Set when the query contains noRefresh. InitializeAsync then returns at once, so the calendar
    /// paint and any pending selections survive the return to this page.
    /// </summary>
    private bool _isNoRefresh;

    public string NavigationTitle
    {
        get => _navigationTitle;
        set
        {
            if (string.Equals(_navigationTitle, value, StringComparison.Ordinal))
            {
                return;
            }

            _navigationTitle = value;
            OnPropertyChanged(nameof(NavigationTitle));
        }
    }

    private ClubTripDTO _clubTrip;

    /// <summary>
    /// The setter also raises a change for GetPreferredDays, because that computed text reads
    /// ClubTrip.StudentClubPreferences and bound labels would otherwise keep the old days.
    /// </summary>
    public ClubTripDTO ClubTrip
    {
        get => _clubTrip;
        set
        {
            if (Equals(_clubTrip, value))
            {
                return;
            }

            _clubTrip = value;
            OnPropertyChanged(nameof(GetPreferredDays));
            OnPropertyChanged(nameof(ClubTrip));
        }
    }

    private QUALEDORClubInformationDTO _clubInformation;

    public QUALEDORClubInformationDTO ClubInformation
    {
        get => _clubInformation;
        set
        {
            if (Equals(_clubInformation, value))
            {
                return;
            }

            _clubInformation = value;
            OnPropertyChanged(nameof(ClubInformation));
        }
    }

    private List<ClubChargesDTO> _clubCharges;

    /// <summary>
    /// Replacing the list also notifies ClubChargeSelectedCommand, the command generated from
    /// ClubChargeSelected, so bindings that use it are read again alongside the new charges.
    /// </summary>
    public List<ClubChargesDTO> ClubCharges
    {
        get => _clubCharges;
        set
        {
            if (Equals(_clubCharges, value))
            {
                return;
            }

            _clubCharges = value;
            OnPropertyChanged(nameof(ClubChargeSelectedCommand));
            OnPropertyChanged(nameof(ClubCharges));
        }
    }

    /// <summary>
    /// The charge that new calendar selections are priced with. SetupDataStructuresAsync seeds it
    /// and ClubChargeSelected changes it.
    /// </summary>
    private ClubChargesDTO _selectedClubCharge;

    public ClubChargesDTO SelectedClubCharge
    {
        get => _selectedClubCharge;
        set
        {
            if (Equals(_selectedClubCharge, value))
            {
                return;
            }

            _selectedClubCharge = value;
            OnPropertyChanged(nameof(SelectedClubCharge));
        }
    }

    private OutstandingBalanceDTO _outstandingBalance;

    public OutstandingBalanceDTO OutstandingBalance
    {
        get => _outstandingBalance;
        set
        {
            if (Equals(_outstandingBalance, value))
            {
                return;
            }

            _outstandingBalance = value;
            OnPropertyChanged(nameof(OutstandingBalance));
        }
    }

    /// <summary>
    /// One paint entry per calendar day state. LightSkyBlue marks available days, Red marks full
    /// days and LightGreen marks booked days. ForestGreen marks days picked in this visit, and
    /// LightGreen with a red "X" marks booked days queued for removal. ApplyQueryAttributes clears
    /// it before a reload, because setup only ever adds entries.
    /// </summary>
    private ObservableCollection<CalendarSpecialDay> _specialDays = new();

    public ObservableCollection<CalendarSpecialDay> SpecialDays
    {
        get => _specialDays;
        set
        {
            if (Equals(_specialDays, value))
            {
                return;
            }

            _specialDays = value;
            OnPropertyChanged(nameof(SpecialDays));
        }
    }

    /// <summary>
    /// Open days: schedule entries with a positive ClubScheduleID that are available, not on an
    /// unavailable day and not already scheduled. Only these can be added by a tap.
    /// </summary>
    private List<ClubScheduleDTO> _availableSessions;

    private List<ClubScheduleDTO> AvailableSessions
    {
        get => _availableSessions;
        set
        {
            if (Equals(_availableSessions, value))
            {
                return;
            }

            _availableSessions = value;
            OnPropertyChanged(nameof(AvailableSessions));
        }
    }

    /// <summary>
    /// Every schedule entry flagged IsScheduled, whatever its other flags. Taps on these can queue
    /// a removal when IsDayRemovable is set.
    /// </summary>
    private List<ClubScheduleDTO> _bookedSessions;

    private List<ClubScheduleDTO> BookedSessions
    {
        get => _bookedSessions;
        set
        {
            if (Equals(_bookedSessions, value))
            {
                return;
            }

            _bookedSessions = value;
            OnPropertyChanged(nameof(BookedSessions));
        }
    }

    /// <summary>
    /// Days that are not available, not unavailable and not scheduled. They are painted red, and a
    /// tap on one matches none of the cases in CalendarDayTappedAsync, so nothing happens.
    /// </summary>
    private List<ClubScheduleDTO> _fullSessions;

    private List<ClubScheduleDTO> FullSessions
    {
        get => _fullSessions;
        set
        {
            if (Equals(_fullSessions, value))
            {
                return;
            }

            _fullSessions = value;
            OnPropertyChanged(nameof(FullSessions));
        }
    }

    /// <summary>
    /// Days added in this visit. Each keeps the charge and cost chosen at the moment of the tap, so
    /// changing SelectedClubCharge later does not reprice days already picked.
    /// </summary>
    private ObservableCollection<SessionDaySelection> _selectedSessions = new();

    private ObservableCollection<SessionDaySelection> SelectedSessions
    {
        get => _selectedSessions;
        set
        {
            if (Equals(_selectedSessions, value))
            {
                return;
            }

            _selectedSessions = value;
            OnPropertyChanged(nameof(SelectedSessions));
        }
    }


    /// <summary>
    /// Booked days queued for removal. Each keeps the booked ChargeCost, which BookSessionsAsync
    /// subtracts from the amount owed.
    /// </summary>
    private ObservableCollection<SessionDaySelection> _removedSessions = new();

    private ObservableCollection<SessionDaySelection> RemovedSessions
    {
        get => _removedSessions;
        set
        {
            if (Equals(_removedSessions, value))
            {
                return;
            }

            _removedSessions = value;
            OnPropertyChanged(nameof(RemovedSessions));
        }
    }

    private string _buttonTitle;
    
    public string ButtonTitle
    {
        get => _buttonTitle;
        set
        {
            if (string.Equals(_buttonTitle, value, StringComparison.Ordinal))
            {
                return;
            }

            _buttonTitle = value;
            OnPropertyChanged(nameof(ButtonTitle));
        }
    }

    private bool _isButtonVisible;

    public bool IsButtonVisible
    {
        get => _isButtonVisible;
        set
        {
            if (_isButtonVisible == value)
            {
                return;
            }

            _isButtonVisible = value;
            OnPropertyChanged(nameof(IsButtonVisible));
        }
    }

    /// <summary>
    /// CalendarDayTappedAsync returns at once while this is false. It is set in
    /// SetupDataStructuresAsync from enrolment state and buying option.
    /// </summary>
    private bool _isCalendarEnabled;

    public bool IsCalendarEnabled
    {
        get => _isCalendarEnabled;
        set
        {
            if (_isCalendarEnabled == value)
            {
                return;
            }

            _isCalendarEnabled = value;
            OnPropertyChanged(nameof(IsCalendarEnabled));
        }
    }

    /// <summary>
    /// Backs IsTopUpButtonVisible. It starts true and the constructor then sets it from the online
    /// payment module flag.
    /// </summary>
    private bool _isTopUpButtonEnabled = true;

    public bool IsTopUpButtonVisible
    {
        get => _isTopUpButtonEnabled;
        set
        {
            if (_isTopUpButtonEnabled == value)
            {
                return;
            }

            _isTopUpButtonEnabled = value;
            OnPropertyChanged(nameof(IsTopUpButtonVisible));
        }
    }

    /// <summary>
    /// Builds a comma-separated list of the first preference entry's days, from Monday to Sunday.
    /// For example, Tuesday and Thursday set gives "Tuesday, Thursday". Any exception, such as a
    /// null ClubTrip or an empty preference list that makes First throw, yields an empty string.
    /// </summary>
    public string GetPreferredDays
    {
        get
        {
            try
            {
                var prefernces = ClubTrip.StudentClubPreferences.First();

                var days = prefernces.Monday ? "Monday" : "";

                // A day goes in without a separator only while days is still empty, so the first
                // chosen day has no leading comma.
                days += prefernces.Tuesday ? days == "" ? "Tuesday" : ", Tuesday" : "";

                days += prefernces.Wednesday ? days == "" ? "Wednesday" : ", Wednesday" : "";

                days += prefernces.Thursday ? days == "" ? "Thursday" : ", Thursday" : "";

                days += prefernces.Friday ? days == "" ? "Friday" : ", Friday" : "";

                days += prefernces.Saturday ? days == "" ? "Saturday" : ", Saturday" : "";

                days += prefernces.Sunday ? days == "" ? "Sunday" : ", Sunday" : "";

                return days;
            }
            catch (Exception)
            {
                return "";
            }
        }
    }

    #endregion

    #region Navigation

    /// <summary>
    /// Checks three modes in order: noRefresh, then QuickCheckoutResult, then a full reload. Only
    /// the presence of the first two keys matters; their values are not read. The direct casts of
    /// the other values throw if the query holds a different type.
    /// </summary>
    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("noRefresh"))
        {
            // Keeps every collection and field as it is and leaves quick top-up mode.
            _isQuickTopup = false;
            _isNoRefresh = true;
            return;
        }

        _isNoRefresh = false;
        // Returns before anything is cleared, so SelectedSessions and RemovedSessions stay intact
        // for the booking that InitializeAsync resumes.
        if (query.ContainsKey("QuickCheckoutResult"))
        {
            _isQuickTopup = true;
            return;
        }

        _isQuickTopup = false;
        // Reset before the reload, because SetupDataStructuresAsync appends to these collections
        // and would otherwise add duplicates on top of the old entries.
        SpecialDays.Clear();
        SelectedSessions.Clear();
        RemovedSessions.Clear();
        OutstandingBalance = null;
        if (query.TryGetValue("outstandingBalance", out var value))
        {
            OutstandingBalance = (OutstandingBalanceDTO)value;
            _clubId = OutstandingBalance.ClubID;
        }


        // Read after outstandingBalance, so an explicit ClubId replaces the club id taken from the
        // balance.
        if (query.TryGetValue("ClubId", out var queryValue))
        {
            _clubId = (int)queryValue;
        }

        if (query.TryGetValue("DisplayedGroupType", out var displayedGroupType))
        {
            _displayedGroupType = (BRANELORGroupType)displayedGroupType;
        }
    }
    #endregion

    #region Initialization

    /// <summary>
    /// Any exception from the chosen path is logged and not rethrown, so a failed load leaves
    /// whatever state was set before the failure.
    /// </summary>
    public override async Task InitializeAsync()
    {
        try
        {
            if (_isNoRefresh)
            {
                return;
            }

            if (_isQuickTopup)
            {
                // Reloads the balance first, so the top-up just made is counted, and then replays
                // the booking with the preserved selections.
                var outstanding = await _paymentsDataServices.GetOutstandingBalancesAsync();
                OutstandingBalance = outstanding.FirstOrDefault(o => o.ClubID == _clubId);
                await BookSessionsCommand.ExecuteAsync(null);
            }
            else
            {
                await SetupDataStructuresAsync();
            }
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
    }

    /// <summary>
    /// ClubTrip must be loaded before charges and schedule are read, so the order of the steps
    /// below matters. Club details are fetched only for a positive _clubId.
    /// </summary>
    private async Task SetupDataStructuresAsync()
    {
        if (_clubId == -1 && OutstandingBalance == null)
        {
            throw new Exception("ClubId and OutstandingBalance cannot be null");
        }

        if (_clubId > 0)
        {
            ClubTrip = await _clubsTripsDataServices.GetClubDetailsAsync(_clubId);
            // Picks the information entry whose CollectionID matches the club id. NavigationTitle
            // takes its CollectionName.
            ClubInformation = ClubTrip.ClubInformation.FirstOrDefault(x => x.CollectionID == _clubId);
            NavigationTitle = ClubInformation.CollectionName;
            if (ClubInformation == null)
            {
                throw new Exception("ClubInformation cannot be null");
            }
        }

        // The balance is fetched only when the query did not supply one. It stays null when no
        // balance entry matches the club.
        if (OutstandingBalance == null)
        {
            var outstanding = await _paymentsDataServices.GetOutstandingBalancesAsync();
            OutstandingBalance = outstanding.FirstOrDefault(o => o.ClubID == _clubId);
        }

        // First throws when the club has no charges; InitializeAsync catches that. The default
        // loop below may then move the selection to a default charge.
        SelectedClubCharge = ClubTrip.ClubCharges.First();
        SelectedClubCharge.IsSelected = true;
        var clubCharges = ClubTrip.ClubCharges.ToList();
        // With buying option 1 only default charges are offered. That option enrols by preferred
        // days rather than by calendar sessions.
        if (ClubInformation.QUALEDORBuyingOption == 1)
        {
            clubCharges.RemoveAll(c => c.IsDefault == false);
        }

        ClubCharges = clubCharges.ToList();
        // Marks default charges as selected and the rest as not. With several defaults, the last
        // one becomes SelectedClubCharge. The label includes SortName only when there are several
        // charges: SortName "A", ChargeName "Breakfast" and ChargeCode "BK" give "A - Breakfast
        // (BK)", and a single charge gives "Breakfast (BK)".
        foreach (var charge in ClubCharges)
        {
            if (charge.IsDefault)
            {
                charge.IsSelected = true;
                SelectedClubCharge = charge;
            }
            else
            {
                charge.IsSelected = false;
            }

            if (ClubCharges.Count == 1)
            {
                charge.ChargeNameDescription = $"{charge.ChargeName} ({charge.ChargeCode})";
            }
            else
            {
                charge.ChargeNameDescription = $"{charge.SortName} - {charge.ChargeName} ({charge.ChargeCode})";
            }
        }

        // Splits the student schedule into the three day groups that drive both painting and tap
        // handling.
        AvailableSessions = ClubTrip.StudentClubSchedule
            .Where(s => s.ClubScheduleID > 0 && s.IsClubAvailable && !s.IsDayUnavailable && !s.IsScheduled).ToList();

        FullSessions = ClubTrip.StudentClubSchedule.Where(s => !s.IsClubAvailable && !s.IsDayUnavailable && !s.IsScheduled)
            .ToList();

        BookedSessions = ClubTrip.StudentClubSchedule.Where(s => s.IsScheduled).ToList();

        foreach (var session in AvailableSessions)
        {
            SpecialDays.Add(new CalendarSpecialDay()
            {
                EventDate = session.SessionDate,
                BackgroundColor = Colors.LightSkyBlue,
                TextColor = Colors.Black
            });
        }

        foreach (var session in FullSessions)
        {
            SpecialDays.Add(new CalendarSpecialDay()
            {
                EventDate = session.SessionDate,
                BackgroundColor = Colors.Red,
                TextColor = Colors.Black
            });
        }

        // Booked days show their ChargeCode as text only when more than one charge exists, since a
        // single charge needs no label.
        foreach (var session in BookedSessions)
        {
            if (ClubCharges.Count > 1)
            {
                SpecialDays.Add(new CalendarSpecialDay()
                {
                    EventDate = session.SessionDate,
                    BackgroundColor = Colors.LightGreen,
                    TextColor = Colors.Black,
                    Text = session.ChargeCode
                });
            }
            else
            {
                SpecialDays.Add(new CalendarSpecialDay()
                {
                    EventDate = session.SessionDate,
                    BackgroundColor = Colors.LightGreen,
                    TextColor = Colors.Black
                });
            }
        }

        // Enrolment is found by comparing the selected student's id as a string against
        // ClubInformation.StudentIDs.
        _isStudentEnrolled = ClubInformation.StudentIDs.Contains(_appEnvironment.SelectedUser.SelectedStudent.Id.ToString());
        // Enrolled students get a Proceed button and a working calendar except under option 1.
        // Otherwise the title depends on the option, and the calendar opens only for option 2.
        if (_isStudentEnrolled)
        {
            ButtonTitle = "Proceed";
            IsButtonVisible = !(ClubInformation.QUALEDORBuyingOption == 1);
            IsCalendarEnabled = !(ClubInformation.QUALEDORBuyingOption == 1);
        }
        else
        {
            IsButtonVisible = true;
            ButtonTitle = ClubInformation.QUALEDORBuyingOption == 1 ? "Select Preferences" : "Enrol To Selected";
            IsCalendarEnabled = ClubInformation.QUALEDORBuyingOption == 2;
        }

        // Runs last, so in both branches the button's final visibility follows the online payment
        // module flag.
        IsButtonVisible = _appEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentModuleEnabled;
    }
    
    #endregion

    #region Commmands
    
    /// <summary>
    /// Clears every charge's flag and then toggles the tapped one, so at most one charge stays
    /// selected. Throws when ClubCharges is null.
    /// </summary>
    [RelayCommand]
    private void ClubChargeSelected(ClubChargesDTO clubCharge)
    {
        foreach (var clubCharg in ClubCharges)
        {
            clubCharg.IsSelected = false;
        }

        // The loop above has just cleared this flag when the charge is in ClubCharges, so the
        // toggle sets it to true.
        clubCharge.IsSelected = !clubCharge.IsSelected;
        SelectedClubCharge = clubCharge;
    }
    
    private AddBasketViewModel _addBasketViewModel;

    public AddBasketViewModel AddBasketViewModel
    {
        get => _addBasketViewModel;
        set
        {
            if (Equals(_addBasketViewModel, value))
            {
                return;
            }

            _addBasketViewModel = value;
            OnPropertyChanged(nameof(AddBasketViewModel));
        }
    }

    /// <summary>
    /// Does nothing without the online payment module. Otherwise it opens the add-balance page with
    /// the current balance, which may be null.
    /// </summary>
    [RelayCommand]
    private async Task TopUpAsync()
    {
        if (!_appEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentModuleEnabled)
        {
            return;
        }

        var query = new Dictionary<string, object>
        {
            {"OutstandingBalance", OutstandingBalance}
        };
        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.AddBalance}", query);
    }

    /// <summary>
    /// Handles a tap in a fixed order: undo a pick, undo a removal, pick an available day, queue a
    /// removable booked day. Only the first case that matches runs. Dates are compared by year,
    /// month and day, so the time of day is ignored.
    /// </summary>
    [RelayCommand]
    private async Task CalendarDayTappedAsync(DateTime dt)
    {
        if (!IsCalendarEnabled)
        {
            return;
        }

        if (!_appEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentModuleEnabled)
        {
            return;
        }

        // The day was picked in this visit, so the pick is dropped and the day is painted as
        // available again, with its day number as text.
        var selectedDate = SelectedSessions.FirstOrDefault(s =>
            s.SelectedDate.Year == dt.Year && s.SelectedDate.Month == dt.Month && s.SelectedDate.Day == dt.Day);
        if (selectedDate != null)
        {
            SelectedSessions.Remove(selectedDate);
            // Removes only the first paint entry found for the date before adding the new one.
            var paint = SpecialDays.FirstOrDefault(s => s.EventDate.Date == dt.Date);
            if (paint != null)
            {
                SpecialDays.Remove(paint);
            }

            SpecialDays.Add(new CalendarSpecialDay()
            {
                EventDate = dt,
                BackgroundColor = Colors.LightSkyBlue,
                TextColor = Colors.Black,
                Text = dt.Day.ToString()
            });
            return;
        }

        // Undoes a queued removal and restores the booked green paint. The charge code is shown
        // only when there are several charges.
        var removedDate = RemovedSessions.FirstOrDefault(s =>
            s.SelectedDate.Year == dt.Year && s.SelectedDate.Month == dt.Month && s.SelectedDate.Day == dt.Day);
        if (removedDate != null)
        {
            RemovedSessions.Remove(removedDate);
            var paint = SpecialDays.FirstOrDefault(s => s.EventDate.Date == dt.Date);
            if (paint != null)
            {
                SpecialDays.Remove(paint);
            }

            if (ClubCharges.Count > 1)
            {
                var session = BookedSessions.FirstOrDefault(s => s.SessionDate.Date == dt);
                SpecialDays.Add(new CalendarSpecialDay()
                {
                    EventDate = dt,
                    BackgroundColor = Colors.LightGreen,
                    TextColor = Colors.Black,
                    Text = session.ChargeCode
                });
            }
            else
            {
                SpecialDays.Add(new CalendarSpecialDay()
                {
                    EventDate = dt,
                    BackgroundColor = Colors.LightGreen,
                    TextColor = Colors.Black
                });
            }

            return;
        }

        // Records the current charge and its Cost for the day, then paints it ForestGreen.
        var sessionDate = AvailableSessions.FirstOrDefault(s =>
            s.SessionDate.Year == dt.Year && s.SessionDate.Month == dt.Month && s.SessionDate.Day == dt.Day);
        if (sessionDate != null)
        {
            SelectedSessions.Add(new SessionDaySelection()
            {
                ClubChargesDTO = SelectedClubCharge,
                ClubScheduleId = sessionDate.ClubScheduleID,
                SelectedDate = dt,
                SessionCost = SelectedClubCharge.Cost
            });
            if (ClubCharges.Count > 1)
            {
                SpecialDays.Add(new CalendarSpecialDay()
                {
                    EventDate = dt,
                    BackgroundColor = Colors.ForestGreen,
                    TextColor = Colors.Black,
                    Text = SelectedClubCharge.ChargeCode
                });
            }
            else
            {
                SpecialDays.Add(new CalendarSpecialDay()
                {
                    EventDate = dt,
                    BackgroundColor = Colors.ForestGreen,
                    TextColor = Colors.Black
                });
            }

            return;
        }

        // Booked days without IsDayRemovable fall through, so the tap does nothing. Removals carry
        // no charge, only the booked ChargeCost to refund.
        var bookedSession = BookedSessions.FirstOrDefault(s =>
            s.SessionDate.Year == dt.Year && s.SessionDate.Month == dt.Month && s.SessionDate.Day == dt.Day);
        if (bookedSession != null && bookedSession.IsDayRemovable)
        {
            RemovedSessions.Add(new SessionDaySelection()
            {
                ClubChargesDTO = null,
                ClubScheduleId = bookedSession.ClubScheduleID,
                SelectedDate = dt,
                SessionCost = bookedSession.ChargeCost
            });
            SpecialDays.Add(new CalendarSpecialDay()
            {
                EventDate = dt,
                BackgroundColor = Colors.LightGreen,
                TextColor = Colors.Red,
                Text = "X"
            });
        }
    }

    /// <summary>
    /// Returns true only when the server reports that enrolment succeeded. Under option 1 a null
    /// sheet result means the user cancelled and an empty one triggers an alert. The chosen days
    /// are saved as preferences before enrolment is requested. Under other options the enrol call
    /// runs inside IsBusyFor, and any exception is logged and counts as failure. After success a
    /// missing balance is fetched for the club.
    /// </summary>
    private async Task<bool> EnrolAsync()
    {
        if (ClubInformation.QUALEDORBuyingOption == 1)
        {
            var selectOptions = ClubInformation.ClubScheduleDays;
            var selectedOptions = await _pageService.DisplaySheetMultiSelection(selectOptions);
            if (selectedOptions == null)
            {
                return false;
            }

            if (!selectedOptions.Any())
            {
                await _pageService.DisplayAlert("", "Please select preferred day", AppResources.Ok_Option);
                return false;
            }

            var preferredDays = new List<StudentPreferencesDaySelectionDTO>();
            foreach (var day in ClubInformation.ClubScheduleDays)
            {
                // Each chosen option is cast with as string, so a non-string item becomes null and
                // matches no day.
                var selectedDay = selectedOptions.Select(x => x as string).ToList()
                    .FirstOrDefault(i => i == day);
                preferredDays.Add(new StudentPreferencesDaySelectionDTO()
                {
                    Day = day, IsSelected = selectedDay != null
                });
            }

            await _clubsTripsDataServices.SaveStudentPreferencesAsync(_clubId, preferredDays);
            var result = await _clubsTripsDataServices.CheckAndEnrolStudentAsync(_clubId);
            if (result)
            {
                if (OutstandingBalance == null)
                {
                    var outstanding = await _paymentsDataServices.GetOutstandingBalancesAsync();
                    OutstandingBalance = outstanding.FirstOrDefault(o => o.ClubID == ClubInformation.CollectionID);
                }

                return true;
            }
        }
        else
        {
            var success = false;
            try
            {
                await IsBusyFor(async () => { success = await _clubsTripsDataServices.CheckAndEnrolStudentAsync(_clubId); });
            }
            catch (Exception exception)
            {
                LogException(exception);
            }

            if (success)
            {
                if (OutstandingBalance == null)
                {
                    var outstanding = await _paymentsDataServices.GetOutstandingBalancesAsync();
                    OutstandingBalance = outstanding.FirstOrDefault(o => o.ClubID == ClubInformation.CollectionID);
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Enrols first when the student is not yet enrolled, then checks that something was picked.
    /// Option 1 only needs a reload. Other options build add and remove lists, price them against
    /// the balance, and either go to checkout or confirm and save.
    /// </summary>
    [RelayCommand]
    private async Task BookSessionsAsync()
    {
        if (!_isStudentEnrolled)
        {
            // Consent is asked only outside the quick top-up path. Declining ends the method
            // before anything is enrolled.
            if (ClubInformation.ConsentRequired && !_isQuickTopup)
            {
                if (!await _pageService.DisplayAlert("", ClubInformation.ConsentMessage, "Give Consent",
                        AppResources.No_Option))
                {
                    return;
                }
            }

            if (ClubInformation.QUALEDORBuyingOption == 2 && SelectedSessions.Count == 0 && RemovedSessions.Count == 0)
            {
                await _pageService.DisplayAlert("", "Please select at least one session to enrol", AppResources.Ok_Option);
                return;
            }

            _isStudentEnrolled = await EnrolAsync();
            if (!_isStudentEnrolled)
            {
                return;
            }
        }

        // The earlier check covers students who are not enrolled. This one catches enrolled
        // students who tapped nothing.
        if (ClubInformation.QUALEDORBuyingOption == 2 && SelectedSessions.Count == 0 && RemovedSessions.Count == 0)
        {
            await _pageService.DisplayAlert("", "Please select at least one session to proceed", AppResources.Ok_Option);
            return;
        }

        // Under option 1 there are no sessions to save. The balance is cleared so the reload
        // fetches the one created by enrolment.
        if (ClubInformation.QUALEDORBuyingOption == 1)
        {
            OutstandingBalance = null;
            await InitializeAsyncCommand.ExecuteAsync(null);
            return;
        }

        var studentId = _appEnvironment.SelectedUser.SelectedStudent.Id;
        var bookedSessions = new List<ClubSession>();
        foreach (var session in SelectedSessions)
        {
            bookedSessions.Add(new ClubSession()
            {
                StudentId = studentId,
                ClubChargeId = session.ClubChargesDTO.ClubChargeID,
                ClubScheduleId = session.ClubScheduleId
            });
        }

        // Removals are sent with ClubChargeId -1 and only their schedule id.
        var removedSessions = new List<ClubSession>();
        foreach (var session in RemovedSessions)
        {
            removedSessions.Add(new ClubSession()
            {
                StudentId = studentId,
                ClubChargeId = -1,
                ClubScheduleId = session.ClubScheduleId
            });
        }
        
        // AmountRequired is the added cost minus the refunded cost. For example, three picks at
        // 5.00 and one removal at 5.00 give 10.00. With a balance of 4.00 and negative balances
        // prevented, the top-up route is taken and the top-up amount is 6.00.
        bool shouldRequireTopUp = false;
        decimal total = SelectedSessions.Sum(s => s.SessionCost);
        decimal totalToRemove = RemovedSessions.Sum(s => s.SessionCost);
        decimal AmountRequired = total - totalToRemove;
        if(_appEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentConfiguration_PreventNegativeBalance && AmountRequired > (OutstandingBalance?.TotalOutstanding ?? 0))
        {
            shouldRequireTopUp = true;
            string message = SessionEnrollmentMessage() + "\n\n" + "You do not have enough money in your balance to complete this transaction. Please top up your balance to complete transaction.";
            var response = await _pageService.DisplayAlert("", message, "Top Up", AppResources.Cancel_Option);
            if (response)
            {
                _pageService.QuickCheckOut = QuickCheckOut.WraparoundCare;
                _pageService.QuickCheckOutGroupType = _displayedGroupType;
                var amount = AmountRequired - (OutstandingBalance?.TotalOutstanding ?? 0);
                // Top-ups below 1 are raised to 1. For example, a balance of 9.50 against 10.00
                // owed gives 0.50, which becomes 1.
                if (amount < 1)
                {
                    amount = 1;
                }
                
                var student = _appEnvironment.SelectedUser.SelectedStudent;
                // The reservation call is started before navigating and is not awaited.
                HandleReservation(student.Id, bookedSessions);
                var basket = new ShoppingBasket();
                basket.AddWraparoundCarePayment(OutstandingBalance, amount, student);
                var query = new Dictionary<string, object>
                {
                    {"QuickCheckOutBasket", basket}
                };
                // The QuickCheckoutResult path in ApplyQueryAttributes and InitializeAsync
                // re-enters this method with the same selections kept.
                await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.Checkout}", query);
            }
        }
        
        // When a top-up was needed but the user cancelled, nothing is saved and the selections
        // stay on the calendar.
        if (!shouldRequireTopUp)
        {
            bool result = false;
            if (!_isQuickTopup)
            {
                var message = SessionEnrollmentMessage();
                // Formats the amount with two decimals, so 10 shows as "£10.00". It is negative
                // when the removals are worth more than the additions.
                var amount = $"This will create a balance of £{AmountRequired:F2}, which you can view in the Outstanding Payments page.";
                message = message + System.Environment.NewLine + System.Environment.NewLine + amount;
                result = await _pageService.DisplayAlert("", message, AppResources.Ok_Option, AppResources.Cancel_Option);
            }

            // The quick top-up path skips the confirmation, because the user already chose to top
            // up for this booking.
            if (result || _isQuickTopup)
            {
                // The save is awaited, so the reload below runs after the server has stored the
                // new schedule.
                await _clubsTripsDataServices.SaveStudentClubSchedulesAsync(ClubInformation.CollectionID.ToString(), bookedSessions, removedSessions);
                // Clears every piece of selection state before the reload, which repaints the
                // calendar from the saved schedule.
                SpecialDays.Clear();
                SelectedSessions.Clear();
                RemovedSessions.Clear();
                OutstandingBalance = null;
                _isQuickTopup = false;
                OutstandingBalance = null;
                await InitializeAsyncCommand.ExecuteAsync(null);
            }
        }
    }

    /// <summary>
    /// The catch covers only exceptions thrown while the call is being started. The returned task
    /// is discarded, so its later outcome is not seen here.
    /// </summary>
    private void HandleReservation(int studentId, IEnumerable<ClubSession> sessions)
    {
        try
        {
            _ = _clubsTripsDataServices.WraparoundClubReservationAsync(studentId, sessions);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Builds the confirmation text from both counts and adds "s" for counts above one. For
    /// example, two picks and one removal give "You're about to enrol your child into 2 sessions."
    /// then a newline and " And remove 1 session.". It returns an empty string when both
    /// collections are empty.
    /// </summary>
    private string SessionEnrollmentMessage()
    {
        var sessionPluralSuffix = SelectedSessions.Count > 1 ? "s" : "";
        var sessionPluralSuffix2 = RemovedSessions.Count > 1 ? "s" : "";
        
        if(SelectedSessions.Count > 0 && RemovedSessions.Count > 0)
        {
            var message = $"You're about to enrol your child into {SelectedSessions.Count} session{sessionPluralSuffix}." + "\n";
            if (RemovedSessions.Count > 0)
            {
                message = $"{message} And remove {RemovedSessions.Count} session{sessionPluralSuffix2}.";
            }
            return message;
        }
        
        if(SelectedSessions.Count > 0)
        {
            var message = $"You're about to enrol your child into {SelectedSessions.Count} session{sessionPluralSuffix}.";
            return message;
        }
        
        if(RemovedSessions.Count > 0)
        {
            var message = $"You're about to remove {RemovedSessions.Count} session{sessionPluralSuffix2}.";
            return message;
        }
        
        return "";
    }

    /// <summary>
    /// Fetches the club details again with the extra true argument and looks up the tapped
    /// attachment by ClubAttachmentID in that fresh list. First throws when the id is missing, and
    /// that exception, like a failed fetch or open, is logged.
    /// </summary>
    [RelayCommand]
    private async Task PresentAttachedDocumentAsync(ClubAttachmentDTO attachmentDTO)
    {
        try
        {
            await IsBusyFor(async () =>
            {
                var clubDetails = await _clubsTripsDataServices.GetClubDetailsAsync(_clubId, true);
                _attachments = clubDetails.ClubAttachmentList;
            });
            var attachment = _attachments.First(i => i.ClubAttachmentID == attachmentDTO.ClubAttachmentID);
            await _documentService.OpenDocument(attachment.FileName, attachment.FileData);
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
    }

    /// <summary>
    /// Filled by PresentAttachedDocumentAsync on each call before the lookup.
    /// </summary>
    private ICollection<ClubAttachmentDTO> _attachments;
    #endregion
}
