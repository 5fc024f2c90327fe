/*
 * Fills the attendance page with the pupil's year-to-date summary and a calendar with one coloured
 * entry per day. InitializeAsync takes the first year from the timetable service and loads that
 * year's attendance details. It builds the summary from the last Table5 row, and that summary
 * supplies every colour the calendar uses. Each day's colour comes from the highest-priority mark
 * recorded that day. Tapping a day opens a bottom sheet that receives the same SpecialDays
 * collection. Every failure in loading or in the bottom sheet is logged and not rethrown.
 */
using System.Collections.ObjectModel;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using ParentApp.Core.Contracts.DataServices.Attendance;
using ParentApp.Core.Contracts.DataServices.Curriculum;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Attendance;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;
using ParentApp.Core.ViewModels.Attendance;
// ReSharper disable InconsistentNaming

namespace ParentApp.Core.PageModels.Tabs.MyChild.Attendance;

public partial class AttendancePageModel : PageModelBase
{
    private readonly IAppEnvironment _appEnvironment;
    private readonly IBottomSheetService _bottomSheetService;
    private readonly IAttendanceDataServices _attendanceDataServices;
    private readonly ITimetableDataServices _timetableDataServices;
    private readonly IUserDataServices _userDataServices;

    public AttendancePageModel(IAppEnvironment appEnvironment, IBottomSheetService bottomSheetService, IAttendanceDataServices attendanceDataServices, ITimetableDataServices timetableDataServices, IUserDataServices userDataServices)
    {
        _appEnvironment = appEnvironment;
        _bottomSheetService = bottomSheetService;
        _attendanceDataServices = attendanceDataServices;
        _timetableDataServices = timetableDataServices;
        _userDataServices = userDataServices;
    }

    /// <summary>
    /// Stays null when the details contain no Table5 row, and then no calendar days are added.
    /// </summary>
    private YearToDateAttendanceModel? _ytdAttendanceModel;
    public YearToDateAttendanceModel? YTDAttendanceModel
    {
        get => _ytdAttendanceModel;
        set {
            if (Equals(_ytdAttendanceModel, value))
            {
                return;
            }

            _ytdAttendanceModel = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Items are added to this collection rather than replacing it, so bound controls update
    /// through collection-change events. The bottom sheet gets this same instance by reference.
    /// </summary>
    private ObservableCollection<CalendarSpecialDay> _specialDays = new ObservableCollection<CalendarSpecialDay>();
    public ObservableCollection<CalendarSpecialDay> SpecialDays
    {
        get => _specialDays;
        set {
            if (Equals(_specialDays, value))
            {
                return;
            }

            _specialDays = value;
            OnPropertyChanged();
        }
    }
    
    public override async Task InitializeAsync()
    {
        try
        {
            // Matches the module name exactly and case-sensitively, and falls back to "Attendance"
            // when no module is found.
            var appModule = _appEnvironment.SchoolConfiguration.AppModules.FirstOrDefault(m => m.Name.Equals("Attendance"));
            NavigationTitle = appModule == null ? "Attendance" : appModule.Title;

            // The activity save is not awaited, so loading continues while it runs, and any
            // exception it raises is only logged.
            _userDataServices.SaveUserActivityAsync(QUALEDORUserActivityType.AttendancePage).SafeFireAndForget(exception => LogException(exception));

            var years = await _timetableDataServices.GetYearsAsync();
            // First() throws when no years come back; the catch below logs it and the page stays
            // empty.
            var yearId = years.Item1.First().YearID;
                
            var attendanceDetails = (await _attendanceDataServices.GetStudentAttendanceDetailsAsync(yearId));
            // Only the final summary row is used, so it is taken as the year-to-date figures.
            var ytd = attendanceDetails.Table5.LastOrDefault();
            if(ytd != null)
            {
                YTDAttendanceModel = new YearToDateAttendanceModel(ytd, _appEnvironment.SchoolConfiguration);
            }

            // Every colour below is read from the summary, so without it no calendar entries can
            // be built.
            if (YTDAttendanceModel == null)
            {
                return;
            }
            
            // Grouping on the date without its time merges several marks on one day into a single
            // calendar entry.
            var monthlyMarkableAttendanceSubjectMarks = attendanceDetails.Table1.GroupBy(d => d.AttendanceDate.Date);
            foreach (var mark in monthlyMarkableAttendanceSubjectMarks.ToList())
            {
                // Marks are tried in the order U, A, L, P, ? and the first match wins, then
                // continue skips the rest. For example, a day with both P and L gets the late
                // colours. A day with none of these marks gets no entry.
                var u = mark.FirstOrDefault(s => s.MarkSign == "U");
                if (u != null)
                {
                    // Color.FromArgb parses the colour strings taken from the summary's attendance
                    // categories.
                    SpecialDays.Add(new CalendarSpecialDay
                    {
                        EventDate = u.AttendanceDate,
                        BackgroundColor = Color.FromArgb(YTDAttendanceModel.UnauthorisedAbsentAttendance.BackgroundColor),
                        TextColor = Color.FromArgb(YTDAttendanceModel.UnauthorisedAbsentAttendance.FontColor)
                    });
                    continue;
                }

                var a = mark.FirstOrDefault(s => s.MarkSign == "A");
                if (a != null)
                {
                    SpecialDays.Add(new CalendarSpecialDay
                    {
                        EventDate = a.AttendanceDate,
                        BackgroundColor = Color.FromArgb(YTDAttendanceModel.AuthorisedAbsentAttendance.BackgroundColor),
                        TextColor = Color.FromArgb(YTDAttendanceModel.AuthorisedAbsentAttendance.FontColor)
                    });
                    continue;
                }

                var l = mark.FirstOrDefault(s => s.MarkSign == "L");
                if (l != null)
                {
                    SpecialDays.Add(new CalendarSpecialDay
                    {
                        EventDate = l.AttendanceDate,
                        BackgroundColor = Color.FromArgb(YTDAttendanceModel.LateAttendance.BackgroundColor),
                        TextColor = Color.FromArgb(YTDAttendanceModel.LateAttendance.FontColor)
                    });
                    continue;
                }

                var p = mark.FirstOrDefault(s => s.MarkSign == "P");
                if (p != null)
                {
                    SpecialDays.Add(new CalendarSpecialDay()
                    {
                        EventDate = p.AttendanceDate,
                        BackgroundColor = Color.FromArgb(YTDAttendanceModel.PresentAttendance.BackgroundColor),
                        TextColor = Color.FromArgb(YTDAttendanceModel.PresentAttendance.FontColor)
                    });
                    continue;
                }

                var n = mark.FirstOrDefault(s => s.MarkSign == "?");
                if (n != null)
                {
                    SpecialDays.Add(new CalendarSpecialDay
                    {
                        EventDate = n.AttendanceDate,
                        BackgroundColor = Color.FromArgb(YTDAttendanceModel.NotTakenAttendance.BackgroundColor),
                        TextColor = Color.FromArgb(YTDAttendanceModel.NotTakenAttendance.FontColor)
                    });
                }
            }
        }
        catch (Exception exception)
        {
            // Entries already added before a failure stay in SpecialDays.
            LogException(exception);
        }
    }

    /// <summary>
    /// The toolkit source generator exposes this method as CalendarDayTappedCommand, dropping the
    /// Async suffix.
    /// </summary>
    [RelayCommand]
    private async Task CalendarDayTappedAsync(DateTime dt)
    {
        try
        {
            await _bottomSheetService.ShowBottomSheetAsync<DailyAttendanceViewModel>(viewModel => 
            {
                // Sharing the collection lets the sheet reuse the colours already worked out here.
                // The tuple passes the tapped date together with a true flag to the sheet's
                // InitializeCommand.
                viewModel.SpecialDays = SpecialDays;
                return viewModel.InitializeCommand.ExecuteAsync((dt, true));
            });
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
    }

    private string? _navigationTitle;
    public string? NavigationTitle
    {
        get => _navigationTitle;
        set {
            // Ordinal comparison skips the change notification when the title is the same.
            if (string.Equals(_navigationTitle, value, StringComparison.Ordinal))
            {
                return;
            }

            _navigationTitle = value;
            OnPropertyChanged();
        }
    }
}
