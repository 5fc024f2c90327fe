/*
 * Runs an exams tab that can show an exam timetable, exam results, or both, depending on which
 * pages the school configuration lists. InitializeAsync refreshes that configuration, sets the
 * module flags and titles, and loads timetable and results data. It splits the timetable into
 * upcoming and previous lists, marks each exam date on the calendar, and then calls
 * SegmentedIndexChanged(0) to set the first visible state. After that, the date-filter commands
 * swap between a single-day list and the upcoming/previous sections, and tapping a result
 * navigates to its detail page.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using AsyncAwaitBestPractices;
using Microsoft.Maui.Graphics;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Exams;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.Exams;
using ParentApp.Core.Models.WebServices.QUALEDOR.Configuration;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Exams;

public partial class ExamsPageModel : PageModelBase
{
    /// <summary>
    /// Injected services; _appEnvironment supplies the school configuration flags and the selected
    /// student whose name appears in the no-data messages.
    /// </summary>
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IExamDataServices _examDataServices;
    private readonly IExamResultsDataServices _examResultsDataServices;
    private readonly IUserDataServices _userDataServices;

    public ExamsPageModel(IPageService pageService, IAppEnvironment appEnvironment,
        IExamDataServices examDataServices, IExamResultsDataServices examResultsDataServices, 
        IUserDataServices userDataServices)
    {
        _appEnvironment = appEnvironment;
        _pageService = pageService;
        _examDataServices = examDataServices;
        _examResultsDataServices = examResultsDataServices;
        _userDataServices = userDataServices;
    }

    #region fields

    /// <summary>
    /// Holds one calendar marker per distinct exam date, filled once in InitializeAsync and never
    /// cleared here.
    /// </summary>
    private ObservableCollection<CalendarSpecialDay> _specialDays = [];
    private ObservableCollection<ExamTimetableDTO> _examTimetable = [];
    private ObservableCollection<ExamTimetableDTO> _upcomingExams = [];
    private ObservableCollection<ExamTimetableDTO> _previousExams = [];
    /// <summary>
    /// Stays null until the results module is loaded, and stays null when that module is disabled;
    /// SegmentedIndexChanged treats null the same as an empty list.
    /// </summary>
    private ObservableCollection<ExamResultDTO>? _examResults;
    /// <summary>
    /// Set in InitializeAsync before any binding reads it; the null-forgiving initial value relies
    /// on that order, as do the two title fields below.
    /// </summary>
    private string _navigationTitle = null!;
    /// <summary>
    /// ClearFilter resets this to null alongside FilteredDate, so whatever the view binds to it is
    /// emptied when the filter is cleared.
    /// </summary>
    private DateTime? _myDate;
    /// <summary>
    /// Holds the day picked by the filter command; null means no filter is active.
    /// </summary>
    private DateTime? _filteredDate;
    private ObservableCollection<ExamTimetableDTO> _examTimetableFiltered = [];
    private bool _isSegmentedButtonVisible;
    private string _examsTimetableTitle = null!;
    private string _examResultsTitle = null!;
    private bool _isExamsTimetableModuleEnabled;
    private bool _isExamResultsModuleEnabled;
    private bool _isExamsTimetableVisible;
    private bool _isExamTimetablesShowExamRoomsEnabled;
    private bool _isExamTimetablesSeatLocationEnabled;
    private bool _isExamResultsVisible;
    private bool _showUpcomingExams;
    private bool _showPreviousExams;
    private bool _isNoDataMessageVisible;
    private string _noDataMessage = null!;

    public string NavigationTitle
    {
        get => _navigationTitle;
        set
        {
            // Ordinal comparison, so the change event fires only when the text really differs,
            // including case.
            if (string.Equals(_navigationTitle, value, StringComparison.Ordinal)) return;
            _navigationTitle = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<CalendarSpecialDay> SpecialDays
    {
        get => _specialDays;
        set
        {
            if (Equals(_specialDays, value)) return;
            _specialDays = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<ExamTimetableDTO> ExamTimetable
    {
        get => _examTimetable;
        set
        {
            if (Equals(_examTimetable, value)) return;
            _examTimetable = value;
            // Besides its own change, this setter raises notifications named after the generated
            // command properties, so bindings on those commands re-read them whenever the
            // collection instance is replaced.
            OnPropertyChanged(nameof(FilteredDateChangedCommand));
            OnPropertyChanged(nameof(SegmentedIndexChangedCommand));
            OnPropertyChanged();
        }
    }

    public ObservableCollection<ExamTimetableDTO> UpcomingExams
    {
        get => _upcomingExams;
        set
        {
            if (Equals(_upcomingExams, value)) return;
            _upcomingExams = value;
            OnPropertyChanged(nameof(FilteredDateChangedCommand));
            OnPropertyChanged(nameof(ClearFilterCommand));
            OnPropertyChanged();
        }
    }

    public ObservableCollection<ExamTimetableDTO> PreviousExams
    {
        get => _previousExams;
        set
        {
            if (Equals(_previousExams, value)) return;
            _previousExams = value;
            OnPropertyChanged(nameof(FilteredDateChangedCommand));
            OnPropertyChanged(nameof(ClearFilterCommand));
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Replacing the instance here (not adding items) is what raises the change event;
    /// InitializeAsync assigns a whole new collection.
    /// </summary>
    public ObservableCollection<ExamResultDTO>? ExamResults
    {
        get => _examResults;
        set
        {
            if (Equals(_examResults, value)) return;
            _examResults = value;
            OnPropertyChanged(nameof(SegmentedIndexChangedCommand));
            OnPropertyChanged();
        }
    }

    public DateTime? MyDate
    {
        get => _myDate;
        set
        {
            if (_myDate == value) return;
            _myDate = value;
            OnPropertyChanged();
        }
    }

    public DateTime? FilteredDate
    {
        get => _filteredDate;
        set
        {
            if (_filteredDate == value) return;
            _filteredDate = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<ExamTimetableDTO> ExamTimetableFiltered
    {
        get => _examTimetableFiltered;
        set
        {
            // Equals compares the collection references, so assigning a new collection with
            // identical items still raises change events.
            if (Equals(_examTimetableFiltered, value)) return;
            _examTimetableFiltered = value;
            OnPropertyChanged(nameof(FilteredDateChangedCommand));
            OnPropertyChanged(nameof(ClearFilterCommand));
            OnPropertyChanged();
        }
    }

    public bool IsSegmentedButtonVisible
    {
        get => _isSegmentedButtonVisible;
        set
        {
            if (_isSegmentedButtonVisible == value) return;
            _isSegmentedButtonVisible = value;
            OnPropertyChanged();
        }
    }
    
    public string ExamsTimetableTitle
    {
        get => _examsTimetableTitle;
        set
        {
            if (_examsTimetableTitle == value) return;
            _examsTimetableTitle = value;
            OnPropertyChanged();
        }
    }
    
    public bool IsExamsTimetableModuleEnabled
    {
        get => _isExamsTimetableModuleEnabled;
        set
        {
            if (_isExamsTimetableModuleEnabled == value) return;
            _isExamsTimetableModuleEnabled = value;
            OnPropertyChanged(nameof(SegmentedIndexChangedCommand));
            OnPropertyChanged();
        }
    }

    public bool IsExamResultsModuleEnabled
    {
        get => _isExamResultsModuleEnabled;
        set
        {
            if (_isExamResultsModuleEnabled == value) return;
            _isExamResultsModuleEnabled = value;
            OnPropertyChanged(nameof(SegmentedIndexChangedCommand));
            OnPropertyChanged();
        }
    }

    public bool IsExamsTimetableVisible
    {
        get => _isExamsTimetableVisible;
        set
        {
            if (_isExamsTimetableVisible == value) return;
            _isExamsTimetableVisible = value;
            OnPropertyChanged(nameof(SegmentedIndexChangedCommand));
            OnPropertyChanged();
        }
    }

    public bool IsExamTimetablesShowExamRoomsEnabled
    {
        get => _isExamTimetablesShowExamRoomsEnabled;
        set
        {
            if (_isExamTimetablesShowExamRoomsEnabled == value) return;
            _isExamTimetablesShowExamRoomsEnabled = value;
            OnPropertyChanged();
        }
    }

    public bool IsExamTimetablesSeatLocationEnabled
    {
        get => _isExamTimetablesSeatLocationEnabled;
        set
        {
            if (_isExamTimetablesSeatLocationEnabled == value) return;
            _isExamTimetablesSeatLocationEnabled = value;
            OnPropertyChanged();
        }
    }

    public string ExamResultsTitle
    {
        get => _examResultsTitle;
        set
        {
            if (_examResultsTitle == value) return;
            _examResultsTitle = value;
            OnPropertyChanged();
        }
    }
    
    public bool IsExamResultsVisible
    {
        get => _isExamResultsVisible;
        set
        {
            if (_isExamResultsVisible == value) return;
            _isExamResultsVisible = value;
            OnPropertyChanged(nameof(SegmentedIndexChangedCommand));
            OnPropertyChanged();
        }
    }

    public bool ShowUpcomingExams
    {
        get => _showUpcomingExams;
        set
        {
            if (_showUpcomingExams == value) return;
            _showUpcomingExams = value;
            OnPropertyChanged();
        }
    }

    public bool ShowPreviousExams
    {
        get => _showPreviousExams;
        set
        {
            if (_showPreviousExams == value) return;
            _showPreviousExams = value;
            OnPropertyChanged();
        }
    }

    public bool IsNoDataMessageVisible
    {
        get => _isNoDataMessageVisible;
        set
        {
            if (_isNoDataMessageVisible == value) return;
            _isNoDataMessageVisible = value;
            OnPropertyChanged();
        }
    }

    public string NoDataMessage
    {
        get => _noDataMessage;
        set
        {
            if (string.Equals(_noDataMessage, value, StringComparison.Ordinal)) return;
            _noDataMessage = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region lifecycle methods 

    /// <summary>
    /// Returns at once when IsInitialized is already true. The configuration refresh must come
    /// first because every module flag, title and option below is read from it.
    /// </summary>
    public override async Task InitializeAsync()
    {
        if (IsInitialized) return;
        await _appEnvironment.SchoolConfiguration.RefreshAsync();

        // Matching is exact and case-sensitive; entries with a null or empty Name are skipped, and
        // the first match wins if several share the name.
        var examResultsPage =
            _appEnvironment.SchoolConfiguration.AvailablePages.FirstOrDefault(p =>
                !string.IsNullOrEmpty(p.Name) && p.Name.Equals("ExamResults"));
        
        IsExamResultsModuleEnabled = examResultsPage != null;
        // When the configuration lists an ExamResults page, its Title is used; otherwise the fixed
        // fallback text is shown and the module stays disabled.
        ExamResultsTitle = IsExamResultsModuleEnabled 
            ? examResultsPage!.Title 
            : "Exam Results";
        
        var examTimetablePage =
            _appEnvironment.SchoolConfiguration.AvailablePages.FirstOrDefault(p =>
                !string.IsNullOrEmpty(p.Name) && p.Name.Equals("ExamTimetable"));
        
        IsExamsTimetableModuleEnabled = examTimetablePage != null;
        ExamsTimetableTitle = IsExamsTimetableModuleEnabled 
            ? examTimetablePage!.Title 
            : "Exam Timetable";
        
        // The segment switch is shown only when both modules are enabled. Results are visible
        // whenever the timetable module is off, even if results are also off;
        // SegmentedIndexChanged(0) later recomputes both flags.
        IsSegmentedButtonVisible = IsExamResultsModuleEnabled && IsExamsTimetableModuleEnabled;
        IsExamsTimetableVisible = IsExamsTimetableModuleEnabled;
        IsExamResultsVisible = !IsExamsTimetableVisible; 

        // Trace: both modules on gives "Exam"; only results on gives the results title; only the
        // timetable, or neither, gives the timetable title, which is "Exam Timetable" when that
        // module is off.
        NavigationTitle = "Exam";
        if (!IsSegmentedButtonVisible)
            NavigationTitle = IsExamResultsModuleEnabled ? ExamResultsTitle : ExamsTimetableTitle;

        IsExamTimetablesShowExamRoomsEnabled =
            _appEnvironment.SchoolConfiguration.QUALEDORExamTimetablesShowExamRooms;
        
        IsExamTimetablesSeatLocationEnabled =
            _appEnvironment.SchoolConfiguration.QUALEDORExamTimetablesShowSeatLocationInExamRooms;
        
        if (IsExamsTimetableModuleEnabled)
        {
            var result = await _examDataServices.GetExamTimetableAsync();
            ExamTimetable = result.ToObservableCollection();
            // Upcoming includes today and runs by date ascending, then time. Previous runs by date
            // descending but keeps time ascending within a day, so past exams on day 2 at 9:00,
            // day 1 at 9:00 and day 1 at 14:00 list as day 2 9:00, day 1 9:00, day 1 14:00.
            UpcomingExams = ExamTimetable.Where(e => e.ExamDate.Date >= DateTime.Today)
                .OrderBy(ue => ue.ExamDate)
                .ThenBy(e => e.ExamTime)
                .ToObservableCollection();
            
            PreviousExams = ExamTimetable.Where(d => d.ExamDate.Date < DateTime.Today)
                .OrderByDescending(ud => ud.ExamDate)
                .ThenBy(e => e.ExamTime)
                .ToObservableCollection();
            
            // Each section is shown only when it has at least one exam.
            ShowUpcomingExams = UpcomingExams.Any();
            ShowPreviousExams = PreviousExams.Any();
        }
        else
        {
            // With the timetable module off, ExamTimetable stays the initial empty collection, so
            // the calendar loop below adds nothing.
            ShowUpcomingExams = false;
            ShowPreviousExams = false;
        }
        
        if (IsExamResultsModuleEnabled)
        {
            var result = await _examResultsDataServices.GetResultsAsync();
            // A null response becomes an empty collection, so the results segment shows its
            // no-data message instead of an empty list.
            ExamResults = result == null ? [] : result.ToObservableCollection();
        }

        // One shared single-colour array is reused for every marker. A date already present is
        // skipped, so three exams on one day give one marker, dated with the first exam's full
        // date and time.
        var markedColor = new[] { Colors.Red };
        foreach (var examTimetableDTO in ExamTimetable)
        {
            if (SpecialDays.FirstOrDefault(i => i.EventDate.Date == examTimetableDTO.ExamDate.Date) !=
                null) continue;
            
                SpecialDays.Add(new CalendarSpecialDay
            {
                EventDate = examTimetableDTO.ExamDate,
                ChipColors = markedColor,
            });
        }
        
        // Applies segment 0 so the visibility flags and the no-data message match the freshly
        // loaded data.
        SegmentedIndexChanged(0);

        // fire and forget save user activity data
        if (IsExamsTimetableModuleEnabled) 
            _userDataServices
                .SaveUserActivityAsync(QUALEDORUserActivityType.ExamTimetablePage)
                .SafeFireAndForget(ex => LogException(ex));
            
        // Each enabled module records its own page visit without awaiting it, so both may be sent;
        // failures go to LogException and do not interrupt initialization.
        if (IsExamResultsModuleEnabled)
            _userDataServices
                .SaveUserActivityAsync(QUALEDORUserActivityType.ExamResultsPage)
                .SafeFireAndForget(ex => LogException(ex));
    }

    #endregion
    
    #region methods

    /// <summary>
    /// Produces the abbreviated month, two-digit day and four-digit year, then the weekday. The
    /// month text follows the current culture, while DayOfWeek prints the enum name.
    /// </summary>
    public string FormatDate(DateTime date)
    {
        return $"{date:MMM dd yyyy}, {date.DayOfWeek}";
    }

    #endregion
    
    #region commands

    /// <summary>
    /// A null date clears the filter. Otherwise it keeps only the exams on the same calendar day,
    /// because both sides use .Date, so a picked value at 15:30 still matches a 9:00 exam. The
    /// upcoming and previous sections are hidden while the filtered list is shown.
    /// </summary>
    [RelayCommand]
    private void FilteredDateChanged(DateTime? date)
    {
        FilteredDate = date;
        if (date == null) ClearFilter();
        else
        {
            ExamTimetableFiltered = ExamTimetable.Where(i =>
                    i.ExamDate.Date == date.Value.Date)
                .ToObservableCollection();

            ShowUpcomingExams = false;
            ShowPreviousExams = false;
        }
    }
    
    /// <summary>
    /// Clears the filtered collection in place instead of replacing it, so its bindings keep the
    /// same instance. Section visibility is restored from whether each list has items, matching the
    /// rule used in InitializeAsync.
    /// </summary>
    [RelayCommand]
    private void ClearFilter()
    {
        FilteredDate = null;
        ExamTimetableFiltered.Clear();
        MyDate = null;
        ShowUpcomingExams = UpcomingExams.Any();
        ShowPreviousExams = PreviousExams.Any();
    }

    /// <summary>
    /// Index 0 selects the timetable and 1 the results. When the timetable module is off, results
    /// show for any index if that module is on. Trace: both modules on with index 1 gives timetable
    /// false and results true; only results on with index 0 gives timetable false and results true.
    /// </summary>
    [RelayCommand]
    private void SegmentedIndexChanged(int index)
    {
        IsExamsTimetableVisible = index == 0 && IsExamsTimetableModuleEnabled;
        IsExamResultsVisible = index == 1 && IsExamsTimetableModuleEnabled || 
            (!IsExamsTimetableModuleEnabled && IsExamResultsModuleEnabled);

        if (IsExamsTimetableVisible && IsExamsTimetableModuleEnabled)
        {
            // The message names the selected student. When neither branch applies,
            // IsNoDataMessageVisible and NoDataMessage keep their previous values.
            IsNoDataMessageVisible = ExamTimetable == null || !ExamTimetable.Any();
            NoDataMessage = $"No exam timetable found for {_appEnvironment.SelectedUser.SelectedStudent.FullName}.";
        }
        else if (IsExamResultsVisible && IsExamResultsModuleEnabled)
        {
            IsNoDataMessageVisible = ExamResults == null || !ExamResults.Any();
            NoDataMessage = $"No exam results found for {_appEnvironment.SelectedUser.SelectedStudent.FullName}.";
        }
    }
    
    [RelayCommand]
    private async Task ExamResultTappedAsync(ExamResultDTO examResult)
    {
        // Passes the tapped result and the current results title under these two keys with the
        // navigation call.
        var parameters = new Dictionary<string, object>
        {
            { "ExamResult", examResult },
            { "NavigationTitle", ExamResultsTitle },
        };
        
        // The route is the constant prefixed with a slash, giving an absolute route.
        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.ExamResult}", parameters);
    }
    
    #endregion
}
