/*
 * Drives a dinner screen with three views: a week of menu choices, a history of dinners and a
 * history of payments, plus the dinner money balance. InitializeAsync reads school configuration
 * to set visibility, button styling and which segmented control applies, then on first run calls
 * PreInitAsync to pick the week to show. Every week load follows the same pipeline: fetch the
 * week's menu data, build days with InitializeDinnerMenuSelectionDays, pad them with
 * FillEmptyDays, then apply LockDays. The history lists are fetched whole and filtered on the
 * device by two separate date ranges, and CheckDinnerData sets an empty-state message for
 * whichever list is shown.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web;
using System.Xml.XPath;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.DataServices.Dinner;
using ParentApp.Core.Contracts.DataServices.Environment;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Dinner;
using ParentApp.Core.Models.WebServices.Dinner;
using ParentApp.Core.ViewModels.Dinner;

namespace ParentApp.Core.PageModels.Tabs.Modules.Dinner;

public partial class DinnerPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IDinnerDataServices _dinnerDataServices;
    private readonly IStudentDinnerDataServices _studentDinnerDataServices;
    private readonly IUserDataService _userDataService;

    /// <summary>
    /// Weeks the server offers for menu selection, sorted by StartDate in PreInitAsync; null until
    /// that method gets that far, and the week navigation commands index into it.
    /// </summary>
    private List<DinnerMenuSelectionWeekDTO> _selectionWeeks;
    /// <summary>
    /// Position of DinnerMenuSelectionWeek inside _selectionWeeks; the navigation commands keep it
    /// between 0 and Count - 1.
    /// </summary>
    private int _dinnerMenuSelectionWeekIndex;
    /// <summary>
    /// DinnerBalance from the most recent week fetch, handed to the menu page when a day is tapped,
    /// next to the current balance held in DinnerMoneyAmount.
    /// </summary>
    private decimal _projectedBalance;

    /// <summary>
    /// Last accepted dinner date range, restored when a new pick puts the start after the end; null
    /// until DateSelectedAsync first runs, which seeds it from the current values.
    /// </summary>
    private DateTime? _tmpFromDate;
    private DateTime? _tmpToDate;
    /// <summary>
    /// Same role as the two fields above, for the payment date range.
    /// </summary>
    private DateTime? _tmpFromDatePayments;
    private DateTime? _tmpToDatePayments;

    #region Properties

    [ObservableProperty]
    private bool _isDinnerMoneySheetPresented;

    [ObservableProperty]
    private ObservableCollection<DinnerSelectionDay> _dinnerSelectionDays;

    [ObservableProperty]
    private DinnerMenuSelectionWeekDTO _dinnerMenuSelectionWeek;

    [ObservableProperty]
    private ICollection<DinnerDetailsDTO> _studentDinnerDetails;

    [ObservableProperty]
    private ICollection<DinnerPaymentDetailsDTO> _studentDinnerPayments;

    /// <summary>
    /// Start of the dinner history filter, fifteen days before construction time; the setter
    /// compares full DateTime values including time, so only a real change raises PropertyChanged.
    /// </summary>
    private DateTime _fromDate = DateTime.Now.AddDays(-15);
    public DateTime FromDate
    {
        get => _fromDate;
        set
        {
            if (DateTime.Equals(_fromDate, value))
                return;

            _fromDate = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// End of the dinner history filter; the filters compare only the .Date part, so the time of
    /// day carried over from DateTime.Now has no effect on results.
    /// </summary>
    private DateTime _toDate = DateTime.Now;
    public DateTime ToDate
    {
        get => _toDate;
        set
        {
            if (DateTime.Equals(_toDate, value))
                return;

            _toDate = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Read as a segment index: 1 and 2 stand for the dinner and payment history lists, the same
    /// numbering SelectedIndexChangedAsync uses.
    /// </summary>
    [ObservableProperty]
    private int _menuIndex;

    [ObservableProperty]
    private decimal _dinnerMoneyAmount;

    [ObservableProperty]
    private bool _isDinnerMenuVisible;

    [ObservableProperty]
    private bool _isStudentDinnersVisible;

    [ObservableProperty]
    private bool _isStudentPaymentsVisible;

    [ObservableProperty]
    private bool _isDateSelectionVisible;

    [ObservableProperty]
    private bool _isDinnerDetailsEnabled;

    [ObservableProperty]
    private bool _isDinnerMoneyVisible;

    [ObservableProperty]
    private bool _isDinnerMoneyEnabled;

    [ObservableProperty]
    private bool _isAddDinnerMoneyButtonVisible;

    [ObservableProperty]
    private Color _dinnerMoneyTextColor;

    [ObservableProperty]
    private Color _dinnerMoneyBackgroundColor;

    [ObservableProperty]
    private ImageSource _dinnerMoneyWalletImage;

    [ObservableProperty]
    private bool _isSegmentedMultipleVisible;

    [ObservableProperty]
    private AddDinnerMoneyViewModel _addDinnerMoneyVM;

    #endregion

    /// <summary>
    /// Stores the services, creates the day collection that later loads fill, subscribes to meal
    /// selection messages and starts with every section hidden until InitializeAsync decides which
    /// to show.
    /// </summary>
    public DinnerPageModel(
        IPageService pageService,
        IAppEnvironment appEnvironment,
        IDinnerDataServices dinnerDataServices,
        IStudentDinnerDataServices studentDinnerDataServices,
        AddDinnerMoneyViewModel addDinnerMoneyViewModel,
        IUserDataService userDataService)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _dinnerDataServices = dinnerDataServices;
        _studentDinnerDataServices = studentDinnerDataServices;
        _userDataService = userDataService;

        DinnerSelectionDays = new ObservableCollection<DinnerSelectionDay>();

        AddDinnerMoneyVM = addDinnerMoneyViewModel;

        // Reloads the current week after a meal choice is saved elsewhere, and refreshes the
        // balance. Nothing is reloaded unless DinnerMenuSelectionWeek is set, meaning PreInitAsync
        // has succeeded. The -1 argument is passed the same way as in the week navigation.
        WeakReferenceMessenger.Default.Register<MealSelectionChangedMessage>(this, async (object sender, MealSelectionChangedMessage args) =>
        {
            // Assigned inside the IsBusyFor lambda and read after it, so it is declared outside;
            // the reload and balance fetch run under the busy indicator while rebuilding the days
            // does not.
            DinnerMenuSelectionDTO studentDinnerMenuDetails = null;
            if (DinnerMenuSelectionWeek == null)
                return;

            await IsBusyFor(async () =>
            {
                studentDinnerMenuDetails = await _dinnerDataServices.FindStudentDinnerMenuDetails(DinnerMenuSelectionWeek.StartDate, DinnerMenuSelectionWeek.EndDate, -1);
                var money = await _studentDinnerDataServices.GetDinnerBalanceAmountAsync();
                DinnerMoneyAmount = money;
            });

            _projectedBalance = studentDinnerMenuDetails.DinnerBalance;

            var menuSelectionDays = InitializeDinnerMenuSelectionDays(studentDinnerMenuDetails);
            menuSelectionDays = FillEmptyDays(menuSelectionDays);
            var lockedMenuSelectionDays = LockDays(menuSelectionDays, studentDinnerMenuDetails);

            // Clears and refills the existing collection instead of replacing it, so anything
            // bound to DinnerSelectionDays keeps the same instance.
            DinnerSelectionDays.Clear();
            foreach (var item in lockedMenuSelectionDays)
            {
                DinnerSelectionDays.Add(item);
            }
        });

        IsDinnerMenuVisible = false;
        IsStudentDinnersVisible = false;
        IsStudentPaymentsVisible = false;
        IsDateSelectionVisible = false;
    }

    /// <summary>
    /// Decides whether dinner money shows for the selected student by matching the fresh account
    /// list on school and user IDs, then the student by StudentId. If no account or student
    /// matches, the dereference throws and, like any other failure, is logged and answered with the
    /// ShowDinnerMoney flag already held on the selected student.
    /// </summary>
    private async Task<bool> CheckShowDinnerMoneyAsync()
    {
        try
        {
            var accouts = await _userDataService.GetAccountUsersAsync();
            var account = accouts.FirstOrDefault(u => u.SchoolId == _appEnvironment.SelectedUser.UserDTO.SchoolId && u.UserID == _appEnvironment.SelectedUser.UserDTO.UserID);
            return account.Students.FirstOrDefault(s => s.StudentId == _appEnvironment.SelectedUser.SelectedStudent.StudentDTO.StudentId).ShowDinnerMoney;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "CheckShowDinnerMoneyAsync failed");
            return _appEnvironment.SelectedUser.SelectedStudent.StudentDTO.ShowDinnerMoney;
        }
    }

    public async override Task InitializeAsync()
    {
        // Refreshed first because every flag set below is read from SchoolConfiguration.
        await _appEnvironment.SchoolConfiguration.RefreshAsync();

        IsDinnerMoneyVisible = await CheckShowDinnerMoneyAsync();

        IsDinnerMoneyEnabled = _appEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentModuleEnabled;
        // The add button needs both online payments enabled and dinner money shown for this
        // student; the colours and wallet image below follow IsDinnerMoneyEnabled alone.
        IsAddDinnerMoneyButtonVisible = IsDinnerMoneyEnabled && IsDinnerMoneyVisible;
        DinnerMoneyTextColor = IsDinnerMoneyEnabled ? Color.FromArgb("#FFFFFF") : Color.FromArgb("#64748A");
        DinnerMoneyBackgroundColor = IsDinnerMoneyEnabled ? Color.FromArgb("#2563EB") : Color.FromArgb("#CBD5E0");
        DinnerMoneyWalletImage = IsDinnerMoneyEnabled ? "wallet_white.png" : "wallet_gray.png";

        IsDinnerDetailsEnabled = _appEnvironment.SchoolConfiguration.QUALEDORDinnerMoneyModule_EnableDinnerDetailsFeedback;

        // IsSegmentedMultipleVisible needs both the details feedback setting and the dinner menu
        // to be enabled; on first load it decides whether the menu or the dinner history starts
        // visible.
        IsSegmentedMultipleVisible = IsDinnerDetailsEnabled && _appEnvironment.SchoolConfiguration.IsDinnerMenuEnabled;

        // First load only: choose the starting section, load the menu week and balance, and fill
        // the histories when the menu is not the starting view. Here the payment list is filtered
        // by the dinner range; both ranges share the same defaults, so results agree until the
        // user changes one.
        if (!IsInitialized)
        {
            IsDinnerMenuVisible = IsSegmentedMultipleVisible;
            IsStudentDinnersVisible = !IsSegmentedMultipleVisible;

            await PreInitAsync();

            // The -1 and null arguments are passed as given here, while the messenger handler
            // calls the same method with no arguments.
            DinnerMoneyAmount = await _studentDinnerDataServices.GetDinnerBalanceAmountAsync(-1, null);
            if (!IsSegmentedMultipleVisible)
            {
                var studentDinnerDetails = await _dinnerDataServices.FindStudentDinnerDetailsAsync();
                StudentDinnerDetails = studentDinnerDetails.Dinners.Where(d => d.DinnerDate.Date >= FromDate.Date && d.DinnerDate.Date <= ToDate.Date).ToList();
                StudentDinnerPayments = studentDinnerDetails.Payments.Where(p => p.PaymentDate.Date >= FromDate.Date && p.PaymentDate.Date <= ToDate.Date).ToList();
            }
        }
        else
        {
            // On later visits the menu week is kept as it is, and the history lists are refreshed
            // only when a history segment is selected.
            if (MenuIndex == 1 || MenuIndex == 2)
            {
                var studentDinnerDetails = await _dinnerDataServices.FindStudentDinnerDetailsAsync();
                StudentDinnerDetails = studentDinnerDetails.Dinners.Where(d => d.DinnerDate.Date >= FromDate.Date && d.DinnerDate.Date <= ToDate.Date).ToList();
                StudentDinnerPayments = studentDinnerDetails.Payments.Where(p => p.PaymentDate.Date >= PaymentsFromDate.Date && p.PaymentDate.Date <= PaymentsToDate.Date).ToList();
            }
        }
    }

    /// <summary>
    /// Validates the dinner range: a start day after the end day shows an alert and reverts both
    /// dates to the last accepted pair. For example, with 1st to 10th last accepted, picking a
    /// start of the 12th restores 1st and 10th. Only the dinner list is reloaded; payments keep
    /// their own range.
    /// </summary>
    [RelayCommand]
    private async Task DateSelectedAsync()
    {
        if (_tmpFromDate == null)
            _tmpFromDate = FromDate;
        if (_tmpToDate == null)
            _tmpToDate = ToDate;

        if (FromDate.Date > ToDate.Date)
        {
            await _pageService.DisplayAlert("", "Start date cannot be greater than the end date", AppResources.Ok_Option, AlertType.Information);
            FromDate = (DateTime)_tmpFromDate;
            ToDate = (DateTime)_tmpToDate;
            return;
        }
        // Reached only for a valid range, which becomes the new restore point.
        _tmpFromDate = FromDate;
        _tmpToDate = ToDate;

        await IsBusyFor(async () =>
        {
            var studentDinnerDetails = await _dinnerDataServices.FindStudentDinnerDetailsAsync();
            StudentDinnerDetails = studentDinnerDetails.Dinners.Where(d => d.DinnerDate.Date >= FromDate.Date && d.DinnerDate.Date <= ToDate.Date).ToList();
        });

        // Runs after the busy block so the empty-state message reflects the list just loaded.
        CheckDinnerData(MenuIndex);
    }

    /// <summary>
    /// Payment history filter range, kept apart from FromDate and ToDate and given the same
    /// fifteen-day default.
    /// </summary>
    private DateTime _paymentsFromDate = DateTime.Now.AddDays(-15);
    public DateTime PaymentsFromDate
    {
        get => _paymentsFromDate;
        set
        {
            if (DateTime.Equals(_paymentsFromDate, value))
                return;

            _paymentsFromDate = value;
            OnPropertyChanged();
        }
    }

    private DateTime _paymentsToDate = DateTime.Now;
    public DateTime PaymentsToDate
    {
        get => _paymentsToDate;
        set
        {
            if (DateTime.Equals(_paymentsToDate, value))
                return;

            _paymentsToDate = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Mirror of DateSelectedAsync for the payment range: reverts an inverted range to the last
    /// accepted one, otherwise refetches and refilters only the payment list.
    /// </summary>
    [RelayCommand]
    private async Task PaymentsDateSelectedAsync()
    {
        if (_tmpFromDatePayments == null)
            _tmpFromDatePayments = PaymentsFromDate;
        if (_tmpToDatePayments == null)
            _tmpToDatePayments = PaymentsToDate;

        if (PaymentsFromDate.Date > PaymentsToDate.Date)
        {
            await _pageService.DisplayAlert("", "Start date cannot be greater than the end date", AppResources.Ok_Option, AlertType.Information);
            PaymentsFromDate = (DateTime)_tmpFromDatePayments;
            PaymentsToDate = (DateTime)_tmpToDatePayments;
            return;
        }
        _tmpFromDatePayments = PaymentsFromDate;
        _tmpToDatePayments = PaymentsToDate;

        await IsBusyFor(async () =>
        {
            var studentDinnerDetails = await _dinnerDataServices.FindStudentDinnerDetailsAsync();
            StudentDinnerPayments = studentDinnerDetails.Payments.Where(p => p.PaymentDate.Date >= PaymentsFromDate.Date && p.PaymentDate.Date <= PaymentsToDate.Date).ToList();
        });

        CheckDinnerData(MenuIndex);
    }

    /// <summary>
    /// Locked days, whether in the past, padding, or beyond a cut-off set by LockDays, only get an
    /// alert; open days navigate to the menu page with the day object itself plus the balances and
    /// money flags.
    /// </summary>
    [RelayCommand]
    private async Task DinnerDayTappedAsync(DinnerSelectionDay dinnerSelectionDay)
    {
        if (dinnerSelectionDay.IsLocked)
        {
            await _pageService.DisplayAlert("", "Dinner selections are restricted for this date. Please contact the school if you wish to make any changes.", AppResources.Ok_Option, AlertType.Information);
            return;
        }

        var parameters = new Dictionary<string, object>
        {
            { "dinnerSelectionDay", dinnerSelectionDay },
            { "projectedBalance", _projectedBalance },
            { "dinnerMoneyAmount", DinnerMoneyAmount },
            { "IsDinnerMoneyEnabled", IsDinnerMoneyEnabled },
            { "IsDinnerMoneyVisible", IsDinnerMoneyVisible },
        };

        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.DinnerMenu}", parameters);
    }

    /// <summary>
    /// Handler for the three-way control: 0 shows the menu week, 1 dinner history, 2 payments. For
    /// 1 or 2 both histories are refetched together and each filtered by its own range; choosing 0
    /// reuses the loaded week with no fetch.
    /// </summary>
    [RelayCommand]
    private async Task SelectedIndexChangedAsync(int index)
    {
        if (index == 1 || index == 2)
        {
            await IsBusyFor(async () =>
            {
                var studentDinnerDetails = await _dinnerDataServices.FindStudentDinnerDetailsAsync();
                StudentDinnerDetails = studentDinnerDetails.Dinners.Where(d => d.DinnerDate.Date >= FromDate.Date && d.DinnerDate.Date <= ToDate.Date).ToList();
                StudentDinnerPayments = studentDinnerDetails.Payments.Where(p => p.PaymentDate.Date >= PaymentsFromDate.Date && p.PaymentDate.Date <= PaymentsToDate.Date).ToList();
            });
        }

        // CheckDinnerData ignores index 0, so switching to the menu hides any empty-state message.
        CheckDinnerData(index);

        IsDinnerMenuVisible = index == 0;
        IsStudentDinnersVisible = index == 1;
        IsStudentPaymentsVisible = index == 2;
        IsDateSelectionVisible = index == 1 || index == 2;
    }

    /// <summary>
    /// Handler for the two-way control, whose segments 0 and 1 are dinners and payments; the index
    /// is shifted by one to match the numbering CheckDinnerData uses. The menu is always hidden
    /// here and both lists are always refetched.
    /// </summary>
    [RelayCommand]
    private async Task SegmentedTwinSelectedIndexChangedAsync(int index)
    {
        await IsBusyFor(async () =>
        {
            var studentDinnerDetails = await _dinnerDataServices.FindStudentDinnerDetailsAsync();
            StudentDinnerDetails = studentDinnerDetails.Dinners.Where(d => d.DinnerDate.Date >= FromDate.Date && d.DinnerDate.Date <= ToDate.Date).ToList();
            StudentDinnerPayments = studentDinnerDetails.Payments.Where(p => p.PaymentDate.Date >= PaymentsFromDate.Date && p.PaymentDate.Date <= PaymentsToDate.Date).ToList();
        });

        CheckDinnerData(index + 1);

        IsDinnerMenuVisible = false;
        IsStudentDinnersVisible = index == 0;
        IsStudentPaymentsVisible = index == 1;
        IsDateSelectionVisible = true;
    }

    /// <summary>
    /// Opens the add-money page with the current balance passed under the key amount.
    /// </summary>
    [RelayCommand]
    private async Task PresentAddDinnerMoneyAsync()
    {
        var parameters = new Dictionary<string, object>
        {
            { "amount", DinnerMoneyAmount }
        };
        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.AddDinnerMoney}", parameters);
    }

    /// <summary>
    /// Empty-state text set by CheckDinnerData; the ordinal comparison skips the notification when
    /// the same text is set again.
    /// </summary>
    private string _noDinnerDataMessage;
    public string NoDinnerDataMessage
    {
        get => _noDinnerDataMessage;
        set
        {
            if (string.Equals(_noDinnerDataMessage, value, StringComparison.Ordinal))
                return;

            _noDinnerDataMessage = value;
            OnPropertyChanged();
        }
    }

    private bool _isNoDinnerDataVisible;
    public bool IsNoDinnerDataVisible
    {
        get => _isNoDinnerDataVisible;
        set
        {
            if (_isNoDinnerDataVisible == value)
                return;

            _isNoDinnerDataVisible = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Resets the empty state, then shows it when the list for the given index is empty: 1 checks
    /// StudentDinnerDetails, 2 checks StudentDinnerPayments, and any other index leaves it hidden.
    /// The matching list must have been loaded before 1 or 2 is passed.
    /// </summary>
    private void CheckDinnerData(int index)
    {
        IsNoDinnerDataVisible = false;
        NoDinnerDataMessage = "";

        if (index == 1 && StudentDinnerDetails.Count == 0)
        {
            IsNoDinnerDataVisible = true;
            NoDinnerDataMessage = "No Data Found";
            return;
        }
        if (index == 2 && StudentDinnerPayments.Count == 0)
        {
            IsNoDinnerDataVisible = true;
            NoDinnerDataMessage = "No Data Found";
            return;
        }
    }

    /// <summary>
    /// Steps back one entry in _selectionWeeks and reloads that week through the same fetch, build,
    /// pad and lock steps as the messenger handler; at index 0 it does nothing.
    /// </summary>
    [RelayCommand]
    private async Task DisplayPreviousWeekAsync()
    {
        if (_dinnerMenuSelectionWeekIndex == 0)
            return;

        _dinnerMenuSelectionWeekIndex--;

        DinnerMenuSelectionWeek = _selectionWeeks[_dinnerMenuSelectionWeekIndex];
        DinnerMenuSelectionDTO studentDinnerMenuDetails = null;
        await IsBusyFor(async () =>
        {
            // Dinner Menu Details Call
            studentDinnerMenuDetails = await _dinnerDataServices.FindStudentDinnerMenuDetails(DinnerMenuSelectionWeek.StartDate, DinnerMenuSelectionWeek.EndDate, -1);
        });

        // The projected balance is replaced by the one for the week now shown.
        _projectedBalance = studentDinnerMenuDetails.DinnerBalance;

        var menuSelectionDays = InitializeDinnerMenuSelectionDays(studentDinnerMenuDetails);
        menuSelectionDays = FillEmptyDays(menuSelectionDays);
        var lockedMenuSelectionDays = LockDays(menuSelectionDays, studentDinnerMenuDetails);

        DinnerSelectionDays.Clear();
        foreach (var item in lockedMenuSelectionDays)
        {
            DinnerSelectionDays.Add(item);
        }
    }

    /// <summary>
    /// Steps forward one entry, stopping at the last week in _selectionWeeks, then reloads it the
    /// same way as DisplayPreviousWeekAsync.
    /// </summary>
    [RelayCommand]
    private async Task DisplayNextWeekAsync()
    {
        // Does nothing until PreInitAsync has filled _selectionWeeks.
        if (_selectionWeeks == null || _dinnerMenuSelectionWeekIndex == _selectionWeeks.Count - 1)
            return;

        _dinnerMenuSelectionWeekIndex++;

        DinnerMenuSelectionWeek = _selectionWeeks[_dinnerMenuSelectionWeekIndex];
        DinnerMenuSelectionDTO studentDinnerMenuDetails = null;
        await IsBusyFor(async () =>
        {
            // Dinner Menu Details Call
            studentDinnerMenuDetails = await _dinnerDataServices.FindStudentDinnerMenuDetails(DinnerMenuSelectionWeek.StartDate, DinnerMenuSelectionWeek.EndDate, -1);
        });

        _projectedBalance = studentDinnerMenuDetails.DinnerBalance;

        var menuSelectionDays = InitializeDinnerMenuSelectionDays(studentDinnerMenuDetails);
        menuSelectionDays = FillEmptyDays(menuSelectionDays);
        var lockedMenuSelectionDays = LockDays(menuSelectionDays, studentDinnerMenuDetails);

        DinnerSelectionDays.Clear();
        foreach (var item in lockedMenuSelectionDays)
        {
            DinnerSelectionDays.Add(item);
        }
    }

    /// <summary>
    /// Picks the week to show first and builds its days. It asks for the current Monday-to-Sunday
    /// week; if SelectionWeeks has no week starting on that Monday, it takes the first week when
    /// that Monday is on or before it, the last when on or after the last, otherwise the first
    /// later week, and fetches again for it. Any failure is written to the console, leaving the day
    /// collection unchanged.
    /// </summary>
    public async Task PreInitAsync()
    {
        try
        {
            // today
            var today = DateTime.Today;
            // start date monday
            var startDate = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            // end date sunday
            var endDate = startDate.AddDays(6);

            // Dinner Menu Details Call
            var studentDinnerMenuDetails = await _dinnerDataServices.FindStudentDinnerMenuDetails(startDate, endDate);
            var json = JsonConvert.SerializeObject(studentDinnerMenuDetails);
            _projectedBalance = studentDinnerMenuDetails.DinnerBalance;

            // Exact match on StartDate, time of day included, against the computed Monday at
            // midnight.
            DinnerMenuSelectionWeek = studentDinnerMenuDetails.SelectionWeeks.FirstOrDefault(w => w.StartDate == startDate);
            if (DinnerMenuSelectionWeek == null)
            {
                // Max and Min throw when SelectionWeeks is empty, which ends in the catch below.
                var lastWeek = studentDinnerMenuDetails.SelectionWeeks.Max(w => w.StartDate);
                var firstWeek = studentDinnerMenuDetails.SelectionWeeks.Min(w => w.StartDate);

                // is from Before
                if (startDate <= firstWeek.Date)
                {
                    // select first one
                    startDate = firstWeek;
                    DinnerMenuSelectionWeek = studentDinnerMenuDetails.SelectionWeeks.First(w => w.StartDate == firstWeek);
                }
                // is from After
                else if (startDate >= lastWeek.Date)
                {
                    // select last one
                    startDate = lastWeek;
                    DinnerMenuSelectionWeek = studentDinnerMenuDetails.SelectionWeeks.Last(w => w.StartDate == lastWeek);
                }
                // is From in the middle
                else
                {
                    // select the next one
                    var closerWeek = studentDinnerMenuDetails.SelectionWeeks.FirstOrDefault(w => w.StartDate >= startDate);
                    if (closerWeek != null)
                    {
                        startDate = closerWeek.StartDate;
                        DinnerMenuSelectionWeek = closerWeek;
                    }
                    // get the first one
                    else
                    {
                        startDate = firstWeek;
                        DinnerMenuSelectionWeek = studentDinnerMenuDetails.SelectionWeeks.First();
                    }
                }
                // The follow-up fetch uses the chosen week's start and a six-day span, and its
                // response supplies the week list and days used below.
                endDate = startDate.AddDays(6);

                studentDinnerMenuDetails = await _dinnerDataServices.FindStudentDinnerMenuDetails(startDate, endDate);
            }
            if (DinnerMenuSelectionWeek == null)
                throw new Exception("Can't select week!!!");

            // Sorted by StartDate so the previous and next commands step through weeks in date
            // order; the index then locates the chosen week in that order.
            _selectionWeeks = studentDinnerMenuDetails.SelectionWeeks.OrderBy(w => w.StartDate).ToList();
            _dinnerMenuSelectionWeekIndex = _selectionWeeks.FindIndex(x => x.StartDate == DinnerMenuSelectionWeek.StartDate);

            var menuSelectionDays = InitializeDinnerMenuSelectionDays(studentDinnerMenuDetails);
            menuSelectionDays = FillEmptyDays(menuSelectionDays);
            var lockedMenuSelectionDays = LockDays(menuSelectionDays, studentDinnerMenuDetails);

            // Here the whole collection is replaced, raising a change for DinnerSelectionDays,
            // while the week navigation paths refill the existing instance.
            var observable = new ObservableCollection<DinnerSelectionDay>();
            foreach (var item in lockedMenuSelectionDays)
            {
                observable.Add(item);
            }
            DinnerSelectionDays = observable;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Pads the list over the five days starting at DinnerMenuSelectionWeek.StartDate: any of those
    /// days with no menu data gets a locked placeholder, so it is shown but cannot open the menu
    /// page. Existing days are kept, including any outside those five, and the result is sorted by
    /// date. Needs DinnerMenuSelectionWeek to be set.
    /// </summary>
    private List<DinnerSelectionDay> FillEmptyDays(List<DinnerSelectionDay> days)
    {
        var tmpDate = DinnerMenuSelectionWeek.StartDate;
        for (int i = 0; i < 5; i++)
        {
            var day = days.FirstOrDefault(d => d.SelectionDateTime.Date == tmpDate.Date);
            if (day == null)
            {
                days.Add(new DinnerSelectionDay
                {
                    IsLocked = true,
                    SelectionDateTime = tmpDate,
                });
            }
            tmpDate = tmpDate.AddDays(1);
        }
        return days.OrderBy(d => d.SelectionDateTime).ToList();
    }

    /// <summary>
    /// Turns the flat rows of DinnerMealSelectionAvailableDays into days holding menus grouped by
    /// DinnerMenuID. Name, meal type, date and IsFSMEligible come from a menu's first row; every
    /// row becomes one item, placed in SetMenuItems or, when IsOptional, in a group keyed by
    /// SortOrder. A row whose DinnerMealChoiceItemID appears in DinnerMenuRegisters marks its menu
    /// as the day's selection and supplies RegisterId. No rows gives an empty list.
    /// </summary>
    private List<DinnerSelectionDay> InitializeDinnerMenuSelectionDays(DinnerMenuSelectionDTO dinnerMenuSelection)
    {
        var days = new List<DinnerSelectionDay>();

        if (dinnerMenuSelection.DinnerMealSelectionAvailableDays == null)
            return days;

        var groupedDays = dinnerMenuSelection.DinnerMealSelectionAvailableDays.GroupBy(m => m.CalendarDate).ToList();

        foreach (var groupedDay in groupedDays)
        {
            var day = new DinnerSelectionDay
            {
                SelectionDateTime = groupedDay.Key.Date,
                Menus = new List<DinnerMenu>()
            };

            var groupedMenus = groupedDay.GroupBy(m => m.DinnerMenuID).ToList();
            foreach (var groupedMenu in groupedMenus)
            {
                var firstMenuItem = groupedMenu.First();

                var dinnerMenu = new DinnerMenu
                {
                    Name = firstMenuItem.DinnerMenuName,
                    MealTypeID = firstMenuItem.MealTypeID,
                    MenuDate = firstMenuItem.CalendarDate,
                    IsFSMEligible = firstMenuItem.IsFSMEligible,

                    SetMenuItems = new List<DinnerMenuItem>(),
                    OptionalMenuItemGroups = new List<OptionalMenuItemGroup>()
                };

                foreach (var menuItem in groupedMenu)
                {
                    var dinnerMenuItem = new DinnerMenuItem
                    {
                        Name = menuItem.DinnerFoodOptionName,
                        MenuItemId = menuItem.DinnerMealChoiceItemID,
                        Image = menuItem.ImageString,
                        Description = menuItem.DinnerFoodOptionDescription,
                        NutritionalInformation = menuItem.NutritionalInformation
                    };

                    // Declared dynamic, so DinnerRegisterID on the match is resolved at run time;
                    // it stays null when there are no registers, leaving every item unselected.
                    dynamic previousSelectedMenuItem = null;
                    if (dinnerMenuSelection.DinnerMenuRegisters != null)
                    {
                        previousSelectedMenuItem = dinnerMenuSelection.DinnerMenuRegisters.FirstOrDefault(d => d.DinnerMealChoiceItemID == menuItem.DinnerMealChoiceItemID);
                        if (previousSelectedMenuItem != null)
                        {
                            day.SelectedDinnerMenu = dinnerMenu;
                            day.RegisterId = previousSelectedMenuItem.DinnerRegisterID;

                            dinnerMenu.IsExpanded = true;
                            dinnerMenu.IsSelected = true;
                        }
                    }

                    // Set on every row, so the menu ends up with the Charge of its last row.
                    dinnerMenu.Charge = menuItem.Charge;
                    if (menuItem.IsOptional)
                    {
                        // Rows sharing a SortOrder form one choice group; a previously registered
                        // row becomes that group's selected item.
                        var optionalMenuItemGroup = dinnerMenu.OptionalMenuItemGroups.FirstOrDefault(g => g.SortOrder == menuItem.SortOrder);
                        if (optionalMenuItemGroup == null)
                        {
                            optionalMenuItemGroup = new OptionalMenuItemGroup
                            {
                                SortOrder = menuItem.SortOrder,
                                MenuItems = new List<DinnerMenuItem>()
                            };
                            optionalMenuItemGroup.MenuItems.Add(dinnerMenuItem);

                            dinnerMenu.OptionalMenuItemGroups.Add(optionalMenuItemGroup);
                        }
                        else
                        {
                            optionalMenuItemGroup.MenuItems.Add(dinnerMenuItem);
                        }

                        if (previousSelectedMenuItem != null)
                        {
                            optionalMenuItemGroup.SelectedMenuItemId = dinnerMenuItem.MenuItemId;
                            dinnerMenuItem.IsSelected = true;
                        }
                        if (previousSelectedMenuItem != null)
                        {
                            optionalMenuItemGroup.SelectedDinnerMenuItem = dinnerMenuItem;
                        }
                    }
                    else
                    {
                        dinnerMenu.SetMenuItems.Add(dinnerMenuItem);
                    }
                }

                day.Menus.Add(dinnerMenu);
            }

            days.Add(day);
        }

        return days;
    }

    /// <summary>
    /// Applies the lock rules to each day in turn. Rules only ever set IsLocked to true, never back
    /// to false, so a day is locked if any rule matches and placeholders from FillEmptyDays stay
    /// locked.
    /// </summary>
    private List<DinnerSelectionDay> LockDays(List<DinnerSelectionDay> menuSelectionDays, DinnerMenuSelectionDTO dinnerMenuSelection)
    {
        foreach (var selectionDay in menuSelectionDays)
        {
            // Days before today are always locked.
            if (selectionDay.SelectionDateTime < DateTime.Today.Date)
            {
                selectionDay.IsLocked = true;
            }

            // Cut-off rules apply only when settings exist and CutOffEnabled is set; the
            // days-count rule takes priority over the weekday rule.
            if (dinnerMenuSelection != null && dinnerMenuSelection.DinnerMenuConfigSettings != null && dinnerMenuSelection.DinnerMenuConfigSettings.CutOffEnabled)
            {
                if (dinnerMenuSelection.DinnerMenuConfigSettings.CutOffDaysCountEnabled)
                {
                    // With CutOffDaysCount 2 and today the 10th, days before the 12th, that is
                    // today and tomorrow, are locked; a count of 0 adds nothing beyond the
                    // past-day rule.
                    if (selectionDay.SelectionDateTime < DateTime.Today.Date.AddDays(dinnerMenuSelection.DinnerMenuConfigSettings.CutOffDaysCount))
                    {
                        selectionDay.IsLocked = true;
                    }
                }
                else if (dinnerMenuSelection.DinnerMenuConfigSettings.CutOffWeekDayNumberEnabled)
                {
                    var startOfCurrentWeek = DateTime.Today.StartOfWeek(DayOfWeek.Monday);
                    // CutOffWeekDayNumber counts from 1 at the week start given by
                    // StartOfWeek(Monday), so a value of 3 lands two days after that start.
                    var cutOffWeekDayNumberDate = startOfCurrentWeek.AddDays(dinnerMenuSelection.DinnerMenuConfigSettings.CutOffWeekDayNumber - 1);
                    // Up to and including the cut-off day, the rest of the current week is locked;
                    // after it, the current and the next week are both locked. With the cut-off on
                    // Wednesday, on Tuesday days before next Monday are locked, on Thursday days
                    // before the Monday after that.
                    if (DateTime.Today.Date <= cutOffWeekDayNumberDate.Date)
                    {
                        // lock current week
                        var weekLockDate = DateTime.Today.StartOfWeek(DayOfWeek.Monday).AddDays(7);
                        if (selectionDay.SelectionDateTime < weekLockDate.Date)
                        {
                            selectionDay.IsLocked = true;
                        }
                    }
                    else
                    {
                        // lock next week
                        var weekLockDate = DateTime.Today.StartOfWeek(DayOfWeek.Monday).AddDays(14);
                        if (selectionDay.SelectionDateTime < weekLockDate.Date)
                        {
                            selectionDay.IsLocked = true;
                        }
                    }
                }
            }

            // Locks days further ahead than the configured count; the limit is DateTime.Now plus
            // that count, so the time of day matters: with 3 and now the 10th at 10:00, the 13th
            // stays open and the 14th is locked.
            if (_appEnvironment.SchoolConfiguration.QUALEDORDinnerMoneyModule_EnableAdvanceDinnerMenuDaysNumber)
            {
                if(selectionDay.SelectionDateTime > DateTime.Now.AddDays(_appEnvironment.SchoolConfiguration.QUALEDORDinnerMoneyModule_AdvanceDinnerMenuDaysNumber))
                {
                    selectionDay.IsLocked = true;
                }
            }

            // Locks every day after the configured date; a day equal to it stays open.
            if (_appEnvironment.SchoolConfiguration.QUALEDORDinnerMoneyModule_EnableAdvanceTimeDinnerMenuDate)
            {
                if (selectionDay.SelectionDateTime > _appEnvironment.SchoolConfiguration.QUALEDORDinnerMoneyModule_AdvanceTimeDinnerMenuDate)
                {
                    selectionDay.IsLocked = true;
                }
            }
        }

        return menuSelectionDays;
    }
}
