/*
 * Builds the daily timetable view for the selected student. On first initialization it refreshes
 * the school configuration and reads the page title, the attendance switch and the lists of
 * visible periods. When detentions are enabled it also loads detentions and the academic calendar,
 * which set the calendar's date range and mark detention days in red. Each shown day is rebuilt by
 * DisplayAttendanceAsync: it makes one event per timetable period on that date, merges attendance
 * marks, attaches detentions and filters by visibility. The _detentions list is filled during
 * initialization and read by GetDetention, so detention lookups find nothing until it is loaded.
 */
using System.Collections.ObjectModel;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Attendance;
using ParentApp.Core.Contracts.DataServices.Curriculum;
using ParentApp.Core.Contracts.DataServices.Detentions;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.Attendance;
using ParentApp.Core.Models.WebServices.Curriculum;
using ParentApp.Core.Models.WebServices.Detentions;
using ParentApp.Core.PageModels.Tabs.MyChild.Detentions;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Timetable;

public partial class TimetablePageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly ITimetableDataServices _timetableDataServices;
    private readonly IAttendanceDataServices _attendanceDataServices;
    private readonly IDetentionDataServices _detentionDataServices;
    private readonly ICalendarDataServices _calendarDataServices;
    /// <summary>
    /// Starts empty so GetDetention returns null instead of failing when detentions are disabled or
    /// not yet loaded.
    /// </summary>
    private List<DetentionDTO> _detentions = new();
    private bool _attendanceEnabled;
    private DateTime? _selectedDate;
    /// <summary>
    /// Set in InitializeAsync and checked with Contains on every day rebuild to decide which events
    /// stay visible.
    /// </summary>
    private List<string> _timetableVisiblePeriods;
    private List<string> _attendanceVisiblePeriods;
    /// <summary>
    /// Holds at most one entry per date that has a detention, because InitializeAsync checks for
    /// the date before adding.
    /// </summary>
    private ObservableCollection<CalendarSpecialDay> _specialDays = new();
    private ObservableCollection<AttendanceEventDTO> _attendanceEvents;
    private bool _isNoData;
    private string _navigationTitle;

    [ObservableProperty]
    private string _selectedDateString;

    public IAppEnvironment AppEnvironment { get; }

    public DateTime? SelectedDate
    {
        get => _selectedDate;
        set => SetProperty(ref _selectedDate, value);
    }

    public ObservableCollection<AttendanceEventDTO> AttendanceEvents
    {
        get => _attendanceEvents;
        set => SetProperty(ref _attendanceEvents, value);
    }

    public bool IsNoData
    {
        get => _isNoData;
        set => SetProperty(ref _isNoData, value);
    }

    public string NavigationTitle
    {
        get => _navigationTitle;
        set => SetProperty(ref _navigationTitle, value);
    }

    [ObservableProperty]
    private DateTime? _minimumCalendarDate;

    [ObservableProperty]
    private DateTime? _maximumCalendarDate;

    public ObservableCollection<CalendarSpecialDay> SpecialDays
    {
        get => _specialDays;
        set => SetProperty(ref _specialDays, value);
    }

    /// <summary>
    /// Read each time it is bound, so it follows whichever student is currently selected.
    /// </summary>
    public string NoDataMessage => "No data for " + AppEnvironment.SelectedUser.SelectedStudent.FullName + ".";


    public TimetablePageModel(IPageService pageService, IAppEnvironment appEnvironment, ITimetableDataServices timetableDataServices, IAttendanceDataServices attendanceDataServices, IDetentionDataServices detentionDataServices, ICalendarDataServices calendarDataServices)
    {
        AppEnvironment = appEnvironment;
        _pageService = pageService;
        _timetableDataServices = timetableDataServices;
        _attendanceDataServices = attendanceDataServices;
        _detentionDataServices = detentionDataServices;
        _calendarDataServices = calendarDataServices;
        IsNoData = false;
        // InitializeAsync shows today's date on its own, without reading this value.
        SelectedDate = DateTime.Now;
    }

    public override async Task InitializeAsync()
    {
        try
        {
            // Configuration lookups and detention marking run only while IsInitialized is false.
            if (!IsInitialized)
            {
                // Get the latest school configuration
                await AppEnvironment.SchoolConfiguration.RefreshAsync();

                // Get the module title
                var module = AppEnvironment.SchoolConfiguration.AppModules
                    .FirstOrDefault(m => m.Name.Equals("Timetable"));

                // Falls back to "Timetable" when the configuration has no module with that name.
                NavigationTitle = module != null ? module.Title : "Timetable";

                // Is attendance enabled by the school?
                var pageDTO = AppEnvironment.SchoolConfiguration.AvailablePages
                              .FirstOrDefault(m => m.Name != null && m.Name.Equals("Attendance"));

                // The pattern is false both when no page named Attendance exists and when that
                // page is disabled.
                _attendanceEnabled = pageDTO is { Enabled: true };

                _timetableVisiblePeriods = AppEnvironment.SchoolConfiguration.QUALEDORTimetableModuleVisiblePeriods;
                // Drops null and empty names so the later Contains checks compare only real period
                // names.
                _timetableVisiblePeriods.RemoveAll(string.IsNullOrEmpty);

                _attendanceVisiblePeriods = AppEnvironment.SchoolConfiguration.QUALEDORAttendanceModuleVisiblePeriods;
                _attendanceVisiblePeriods.RemoveAll(string.IsNullOrEmpty);

                if (AppEnvironment.SchoolConfiguration.QUALEDOREnableDetentions)
                {
                    // Populate detentions to mark calendar
                    var detentions = await _detentionDataServices.GetDetentionsAsync(-1, null);
                    _detentions = detentions.ToList();

                    var academicCalendar = await _calendarDataServices.GetAcademicCalendarAsync();
                    // Keeps only days whose DayStatusCode equals "-" and sorts them by date. The
                    // first and last then bound the calendar, and both bounds are null when no day
                    // matches.
                    var days = academicCalendar.CalendarDays.Where(x => x.DayStatusCode.Equals("-")).OrderBy(x => x.Day.Date).ToList();

                    MinimumCalendarDate = days?.FirstOrDefault()?.Day;
                    MaximumCalendarDate = days?.LastOrDefault()?.Day;

                    // One red chip colour array, shared by every detention marker.
                    Color[] colors =
                    [
                        Colors.Red
                    ];

                    foreach (var detention in _detentions)
                    {
                        // Compares by date only, so two detentions on the same day produce a
                        // single marker.
                        if (SpecialDays.FirstOrDefault(i => i.EventDate.Date == detention.Date.Date) == null)
                        {
                            SpecialDays.Add(new CalendarSpecialDay() { EventDate = detention.Date, ChipColors = colors });
                        }
                    }
                }

                await DisplayAttendanceAsync(DateTime.Now.Date);
            }
        }
        catch (Exception ex)
        {
            // Any failure during setup shows the no-data state and is logged, not rethrown.
            IsNoData = true;
            Logger.Error("InitializeAsync failed", ex);
        }
    }

    private async Task DisplayAttendanceAsync(DateTime selectedDate)
    {
        await IsBusyFor(async () =>
        {
            try
            {
                // Clears the list first, so a failed rebuild leaves the view empty.
                AttendanceEvents = [];

                // Get the latest school configuration
                await AppEnvironment.SchoolConfiguration.RefreshAsync();

                // Format gives the full month name, the day without a leading zero, a four-digit
                // year and the weekday name.
                SelectedDateString = selectedDate.ToString("MMMM d, yyyy, dddd");

                // Get timetable for student - only interested in whoever is selected
                var timetableDTO = await _timetableDataServices.GetStudentTimetableAsync(selectedDate);

                var timetablePeriods = timetableDTO.TimetablePeriods
                    .Where(x => x.StartDate.Date == selectedDate.Date).ToList();

                // Do we need to bother with attendance?
                List<AttendanceEventDTO> attendancePeriods = _attendanceEnabled ? (await _attendanceDataServices.GetAttendanceEventsAsync(selectedDate)).ToList() : [];

                // Create a list of AttendanceEventDTOs - we will add data (if any) to them as we go
                var attendanceEvents = new List<AttendanceEventDTO>();

                // Populate from timetable
                foreach (var timetablePeriod in timetablePeriods)
                {
                    // Period names are kept unique: a later timetable entry with the same Periods
                    // value is skipped, and the first one wins.
                    if (attendanceEvents.SingleOrDefault(ae => ae.PeriodName.Equals(timetablePeriod.Periods)) == null)
                    {
                        var attendanceEvent = new AttendanceEventDTO
                        {
                            PeriodName = timetablePeriod.Periods,
                            SubjectName = timetablePeriod.Subject,
                            AttendanceDate = timetablePeriod.StartDate,
                            Class = timetablePeriod.Class,
                            HasAttendanceData = false,
                            TeacherName = timetablePeriod.TeacherName,
                            IsAttendanceModuleEnabled = _attendanceEnabled
                        };

                        attendanceEvents.Add(attendanceEvent);
                    }
                }

                // Merge any attendance data
                foreach (var attendancePeriod in attendancePeriods)
                {
                    // SingleOrDefault cannot find two matches here, because the loop above kept
                    // names unique. Marks for periods missing from the timetable, or absent from
                    // the attendance visible list, are dropped.
                    var attendanceEvent = attendanceEvents.SingleOrDefault(ae => ae.PeriodName.Equals(attendancePeriod.PeriodName));

                    if (attendanceEvent != null && _attendanceVisiblePeriods.Contains(attendancePeriod.PeriodName))
                    {
                        attendanceEvent.MarkDescription = attendancePeriod.MarkDescription;
                        attendanceEvent.Mark = attendancePeriod.Mark;
                        attendanceEvent.MarkMeaning =
                            attendancePeriod.MarkMeaning;
                        attendanceEvent.MarkDescription =
                            attendancePeriod.MarkDescription;
                        attendanceEvent.MarkSign = attendancePeriod.MarkSign;
                        attendanceEvent.HasAttendanceData = true;
                    }
                }

                // This is a deferred query, so each use below sorts again. The sorted items are
                // the same objects, so changes made in one pass carry into the next.
                var ae = attendanceEvents.OrderBy(ae => ae.AttendanceDate);

                // Only events flagged as detentions get a DetentionDTO, matched by date and period
                // through GetDetention.
                foreach (var attendanceEvent in ae.Where(x => x.IsDetention))
                {
                    attendanceEvent.Detention = GetDetention(attendanceEvent);
                }

                // The last event by date hides its line. It is picked before the visibility filter
                // below, so it may be one that the filter then removes.
                var attendanceEvent2 = ae.LastOrDefault();

                if (attendanceEvent2 != null)
                {
                    attendanceEvent2.IsLineVisible = false;
                }

                var filteredAttendanceEvents = ae.ToList();

                // Removes events whose period is not in the timetable visible list, except
                // detention events, which always stay. For example, with visible periods "1" and
                // "2", a non-detention event in period "3" is removed, but a detention event in
                // "3" is kept.
                filteredAttendanceEvents.RemoveAll(attendanceDTO =>
                {
                    if (!_timetableVisiblePeriods.Contains(attendanceDTO.PeriodName) &&
                        !attendanceDTO.IsDetention)
                    {
                        return true;
                    }

                    return false;
                });

                AttendanceEvents = filteredAttendanceEvents.ToObservableCollection();
                // The no-data message appears when the filter left nothing.
                IsNoData = AttendanceEvents.Count == 0;
            }
            catch (Exception ex)
            {
                IsNoData = true;
                Logger.Error("DisplayAttendanceAsync failed!", ex);
            }
        });
    }

    /// <summary>
    /// Exposed as CalendarDayTappedCommand. It rebuilds the list for the tapped date and does not
    /// change SelectedDate.
    /// </summary>
    [RelayCommand]
    private async Task CalendarDayTappedAsync(DateTime dt)
    {
        await DisplayAttendanceAsync(dt);
    }

    [RelayCommand]
    private async Task PresentDetentionDetailsAsync(AttendanceEventDTO attendanceEvent)
    {
        // Taps on ordinary periods do nothing.
        if (!attendanceEvent.IsDetention)
        {
            return;
        }

        // Looks the detention up again rather than reading the event's Detention property. If it
        // is not found, there is no navigation.
        var detention = GetDetention(attendanceEvent);

        if (detention == null)
        {
            return;
        }

        var detentionDetail = new DetentionDetail
        {
            Teacher = detention.Teacher,
            Date = detention.Date,
            Subject = detention.Subject,
            Session = detention.Session,
            Room = detention.Room,
            Time = detention.Times,
            DetentionType = detention.DetentionType,
            DetentionTrigger = detention.DetentionTrigger,
            Attended = detention.Attended,
            Comment = detention.Comment
        };

        // The detail page receives the mapped detention and a fixed title under these keys.
        var navParams = new Dictionary<string, object>
        {
            {"detentionDetail", detentionDetail},
            {"NavigationTitle", "Detention Details"}
        };

        await _pageService.NavigateToAsync("/" + BRANELORNavigationRoute.DetentionDetails, navParams);
    }

    /// <summary>
    /// Finds the detentions on the event's date. If there is exactly one, it is returned whatever
    /// its session. Otherwise the first whose Session equals the period name is returned, or null
    /// when there is none. For example, with two detentions that day whose sessions are "P1" and
    /// "Lunch", an event in period "Lunch" gets the second, and an event in "P3" gets null.
    /// </summary>
    private DetentionDTO GetDetention(AttendanceEventDTO attendanceEvent)
    {
        DetentionDTO detention = null;

        var l = _detentions.Where(d => d.Date.Date == attendanceEvent.AttendanceDate.Date).ToList();

        if (l.Count == 1)
        {
            detention = l.First();
        }
        else
        {
            detention = l.FirstOrDefault(x => x.Session == attendanceEvent.PeriodName);
        }

        return detention;
    }
}
