/*
 * Builds the rows of a one-day attendance view by merging the student's timetable periods for a
 * date with the attendance marks recorded that day. The three commands set the date, either from
 * an initial date and flag or by moving one day forward or back, and each then runs the same load.
 * That load refreshes the school configuration, checks whether the Timetable and Attendance pages
 * are enabled, fetches both sources and merges them by period name. The merged rows are sorted by
 * date, the last row's line is hidden, and the result replaces the bound collection, with IsNoData
 * and a progress indicator tracking the load.
 */
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Attendance;
using ParentApp.Core.Contracts.DataServices.Curriculum;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.Attendance;
using ParentApp.Core.Models.WebServices.Curriculum;
using System.Collections.ObjectModel;

namespace ParentApp.Core.ViewModels.Attendance;

public partial class DailyAttendanceViewModel : ObservableObject
{
    // Services
    public readonly IAppEnvironment AppEnvironment;
    private readonly IPageService _pageService;
    private readonly IAttendanceDataServices _attendanceDataServices;
    private readonly ITimetableDataServices _timetableDataServices;
    private readonly IBottomSheetService _bottomSheetService;

    // Properities
    private ObservableCollection<AttendanceEventDTO> attendanceEvents;
    /// <summary>
    /// These setters raise PropertyChanged only on a real change; for the collections that means a
    /// different instance, so assigning a new collection always notifies.
    /// </summary>
    public ObservableCollection<AttendanceEventDTO> AttendanceEvents
    {
        get => attendanceEvents;
        set
        {
            if (Equals(attendanceEvents, value))
            {
                return;
            }

            attendanceEvents = value;
            OnPropertyChanged(nameof(AttendanceEvents));
        }
    }

    private ObservableCollection<CalendarSpecialDay> specialDays = new ObservableCollection<CalendarSpecialDay>();
    public ObservableCollection<CalendarSpecialDay> SpecialDays
    {
        get => specialDays;
        set
        {
            if (Equals(specialDays, value))
            {
                return;
            }

            specialDays = value;
            OnPropertyChanged(nameof(SpecialDays));
        }
    }

    private bool isNoData;
    public bool IsNoData
    {
        get => isNoData;
        set
        {
            if (isNoData == value)
            {
                return;
            }

            isNoData = value;
            OnPropertyChanged(nameof(IsNoData));
        }
    }

    private bool isAttendance;
    public bool IsAttendance
    {
        get => isAttendance;
        set
        {
            if (isAttendance == value)
            {
                return;
            }

            isAttendance = value;
            OnPropertyChanged(nameof(IsAttendance));
        }
    }

    [ObservableProperty]
    private DateTime selectedDate;

    // Constructors
    public DailyAttendanceViewModel(IAppEnvironment appEnvironment,
        IPageService pageService,
        IAttendanceDataServices attendanceDataServices,
        ITimetableDataServices timetableDataServices,
        IBottomSheetService bottomSheetService)
    {
        AppEnvironment = appEnvironment;
        _pageService = pageService;
        _attendanceDataServices = attendanceDataServices;
        _timetableDataServices = timetableDataServices;
        _bottomSheetService = bottomSheetService;
    }

    // Methods

    #region Loading

    [RelayCommand]
    private async Task InitializeAsync((DateTime selectedDate, bool isAttendance) args)
    {
        // IsAttendance is only stored here; the load below does not read it.
        SelectedDate = args.selectedDate;
        IsAttendance = args.isAttendance;
        await DisplayAttendanceAsync(SelectedDate);
    }

    [RelayCommand]
    private async Task DisplayNextAsync()
    {
        // AddDays crosses month and year ends, so 31 December plus one day loads 1 January.
        SelectedDate = SelectedDate.AddDays(1);
        await DisplayAttendanceAsync(SelectedDate);
    }

    [RelayCommand]
    private async Task DisplayPreviousAsync()
    {
        SelectedDate = SelectedDate.AddDays(-1);
        await DisplayAttendanceAsync(SelectedDate);
    }

    private async Task DisplayAttendanceAsync(DateTime selectedDate)
    {
        try
        {
            _pageService.DisplayProgressHUD(string.Empty);
            // IsNoData starts true so the empty state shows until a load completes; if an
            // exception is thrown it stays true.
            IsNoData = true;

            // The configuration is refreshed on every load, so enabling or disabling a page takes
            // effect when the user moves to another day.
            await AppEnvironment.SchoolConfiguration.RefreshAsync();

            // A missing page entry counts as disabled, and names must match exactly, including
            // case.
            var timetablePage = AppEnvironment.SchoolConfiguration.AvailablePages.FirstOrDefault(m => m.Name != null && m.Name.Equals("Timetable"));
            bool TimetableEnabled = timetablePage != null && timetablePage.Enabled;

            var attendancePage = AppEnvironment.SchoolConfiguration.AvailablePages.FirstOrDefault(m => m.Name != null && m.Name.Equals("Attendance"));
            bool AttendanceEnabled = attendancePage != null && attendancePage.Enabled;

            var studentTimetable = await _timetableDataServices.GetStudentTimetableAsync(selectedDate, -1, null);
            // With the timetable disabled it contributes no rows; with it enabled, only periods
            // starting on the selected calendar day are kept.
            var timetablePeriods = TimetableEnabled ? studentTimetable.TimetablePeriods.Where(x => x.StartDate.Date == selectedDate.Date).ToList() : new List<TimetableDTO.TimetablePeriod>();

            var attendancePeriods = AttendanceEnabled ? (await _attendanceDataServices.GetAttendanceEventsAsync(selectedDate, -1, null, -1)).ToList() : new List<AttendanceEventDTO>();

            var dailyPeriods = new List<AttendanceEventDTO>();

            // Only the first timetable entry for each period name becomes a row, so names stay
            // unique and the SingleOrDefault lookups never find two matches.
            foreach (var timetablePeriod in timetablePeriods)
            {
                if (dailyPeriods.SingleOrDefault(ae => ae.PeriodName.Equals(timetablePeriod.Periods)) == null)
                {
                    var dailyPeriod = new AttendanceEventDTO()
                    {
                        PeriodName = timetablePeriod.Periods,
                        SubjectName = timetablePeriod.Subject,
                        AttendanceDate = timetablePeriod.StartDate,
                        Class = timetablePeriod.Class,
                        HasAttendanceData = false
                    };

                    dailyPeriods.Add(dailyPeriod);
                }
            }

            foreach (var attendancePeriod in attendancePeriods)
            {
                // Example: timetable P1 and P2 with attendance P2 and P3 gives P1 with no data, P2
                // with its mark copied in, and P3 as the attendance event itself. Marks are kept
                // even when the timetable is disabled or lacks that period.
                var dailyPeriod = dailyPeriods.SingleOrDefault(ae => ae.PeriodName.Equals(attendancePeriod.PeriodName));

                if (dailyPeriod != null)
                {
                    dailyPeriod.MarkDescription = attendancePeriod.MarkDescription;
                    dailyPeriod.Mark = attendancePeriod.Mark;
                    dailyPeriod.MarkMeaning = attendancePeriod.MarkMeaning;
                    dailyPeriod.MarkDescription = attendancePeriod.MarkDescription;
                    dailyPeriod.MarkSign = attendancePeriod.MarkSign;
                    dailyPeriod.HasAttendanceData = true;
                }
                else
                {
                    dailyPeriods.Add(attendancePeriod);
                }
            }


            // OrderBy is stable, so rows with equal dates keep their merge order; LastOrDefault
            // and ToObservableCollection both see the same row objects, so the flag set below is
            // carried into the bound collection.
            var ordered = dailyPeriods.OrderBy(ae => ae.AttendanceDate);
            var last = ordered.LastOrDefault();

            if (last != null)
            {
                // Only the last row in date order is changed; the other rows keep whatever
                // IsLineVisible value they already had.
                last.IsLineVisible = false;
            }

            AttendanceEvents = ordered.ToObservableCollection();

            IsNoData = AttendanceEvents.Count == 0;

            _pageService.DismissProgressHUD();

            // Resize is called only on success, after the collection has been replaced.
            _bottomSheetService.Resize();
        }
        catch (Exception)
        {
            // On failure the progress indicator is dismissed and the rows are cleared, so the
            // empty state does not sit beside another day's rows.
            AttendanceEvents = new ObservableCollection<AttendanceEventDTO>();
            _pageService.DismissProgressHUD();
        }
    }

    #endregion
}
