/*
 * Loads the school's academic calendar once when the page initializes and turns every calendar day
 * into a coloured entry for the calendar view. It then sets the page title from the school
 * configuration and records the page visit in the background. Tapping a day opens a bottom sheet
 * with that day's type and events. A second command opens a colour legend sheet that reuses this
 * same instance. Both commands read AcademicCalendar, so they rely on InitializeAsync having
 * loaded it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using ParentApp.Core.Models.WebServices.Curriculum;
using ParentApp.Core.ViewModels.Attendance;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Curriculum;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using AsyncAwaitBestPractices;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;

namespace ParentApp.Core.PageModels.Tabs.MyChild.SchoolCalendar
{
    public partial class SchoolCalendarPageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly IAppEnvironment _appEnvironment;
        private readonly IBottomSheetService _bottomSheetService;
        private readonly ICalendarDataServices _calendarDataServices;
        private readonly IUserDataServices _userDataServices;

        private string navigationTitle = string.Empty;
        public string NavigationTitle { get => navigationTitle; set => SetProperty(ref navigationTitle, value); }

        /// <summary>
        /// Set only by InitializeAsync, and the commands read it without a null check, so they need
        /// a successful load first.
        /// </summary>
        private AcademicCalendarDTO academicCalendar = null!;
        public AcademicCalendarDTO AcademicCalendar { get => academicCalendar; set => SetProperty(ref academicCalendar, value); }

        /// <summary>
        /// Entries are appended to this existing collection rather than replacing it, so the view
        /// picks up each addition through collection-change notifications.
        /// </summary>
        private ObservableCollection<CalendarSpecialDay> specialDays = new ObservableCollection<CalendarSpecialDay>();
        public ObservableCollection<CalendarSpecialDay> SpecialDays { get => specialDays; set => SetProperty(ref specialDays, value); }

        public SchoolCalendarPageModel
        (
              IPageService pageService
            , IAppEnvironment appEnvironment
            , IBottomSheetService bottomSheetService
            , ICalendarDataServices calendarDataServices
            , IUserDataServices userDataServices
        )
        {
            _pageService = pageService;
            _appEnvironment = appEnvironment;
            _bottomSheetService = bottomSheetService;
            _calendarDataServices = calendarDataServices;
            _userDataServices = userDataServices;
        }

        public override async Task InitializeAsync()
        {
            try
            {
                // Any exception in this block is logged and stops filling SpecialDays, for example
                // a missing day type found by Single or First, or a bad colour string. The title
                // and activity steps after the catch still run.
                AcademicCalendar = await _calendarDataServices.GetAcademicCalendarAsync();

                if (AcademicCalendar == null)
                    return;

                foreach (var calendarDay in AcademicCalendar.CalendarDays)
                {
                    // A day with at least one event starting on it gets the "School Event" colours
                    // whatever its status code. Comparing .Date ignores the time of day.
                    if (AcademicCalendar.CalendarEvents.Count(i => i.EventStartDate.Date == calendarDay.Day.Date) == 0)
                    {
                        // The first listed day type is the fallback for any status code not
                        // matched in the switch below.
                        var calendarDayType = AcademicCalendar.CalendarDayTypes.First();

                        switch (calendarDay.DayStatusCode)
                        {
                            // "HALFDAY" shares the "-" type. Single throws if zero or several day
                            // types carry the code, which ends in the catch.
                            case "-":
                            case "HALFDAY":
                                calendarDayType = AcademicCalendar.CalendarDayTypes.Single(cd => cd.DayStatusCode.Equals("-"));
                                break;
                            case "$":
                                calendarDayType = AcademicCalendar.CalendarDayTypes.Single(cd => cd.DayStatusCode.Equals("$"));
                                break;
                            case "#":
                                calendarDayType = AcademicCalendar.CalendarDayTypes.Single(cd => cd.DayStatusCode.Equals("#"));
                                break;
                            case "!":
                                calendarDayType = AcademicCalendar.CalendarDayTypes.Single(cd => cd.DayStatusCode.Equals("!"));
                                break;
                            case "*":
                                calendarDayType = AcademicCalendar.CalendarDayTypes.Single(cd => cd.DayStatusCode.Equals("*"));
                                break;
                        }


                        // Colour codes are stored without the hash, so "FF0000" becomes "#FF0000"
                        // before Color.FromArgb parses it.
                        SpecialDays.Add(new CalendarSpecialDay()
                        {
                            EventDate = calendarDay.Day,
                            BackgroundColor = Color.FromArgb("#" + calendarDayType.ColourCode),
                            TextColor = Color.FromArgb("#" + calendarDayType.TextColour)
                        });
                    }
                    else
                    {
                        var calendarDayType = AcademicCalendar.CalendarDayTypes.First(i => i.DayStatusDescription.Equals("School Event"));

                        SpecialDays.Add(new CalendarSpecialDay()
                        {
                            EventDate = calendarDay.Day,
                            BackgroundColor = Color.FromArgb("#" + calendarDayType.ColourCode),
                            TextColor = Color.FromArgb("#" + calendarDayType.TextColour)
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            // This runs after the catch, so the title is set even when loading failed. It falls
            // back to "School Calendar" when no module named "AcademicCalendar" is configured.
            var appModule = _appEnvironment.SchoolConfiguration.AppModules.FirstOrDefault(m => m.Name.Equals("AcademicCalendar"));
            NavigationTitle = appModule != null ? appModule.Title : "School Calendar";

            // The save is not awaited, so initialization does not wait for it, and
            // SafeFireAndForget sends any failure to LogException.
            _userDataServices.SaveUserActivityAsync(QUALEDORUserActivityType.AcademicCalendarPage).SafeFireAndForget(ex => LogException(ex));
        }

        [RelayCommand]
        private async Task CalendarDayTappedAsync(DateTime dt)
        {
            // Uses exact DateTime equality, so dt must match Day including its time part, unlike
            // the .Date comparison used for events.
            var selectedDay = AcademicCalendar.CalendarDays.FirstOrDefault(i => i.Day == dt);

            if (selectedDay == null)
                return;

            await _bottomSheetService.ShowBottomSheetAsync<CalendarDayDetailsViewModel>(viewModel =>
            {
                viewModel.CalendarDay = selectedDay;

                // The type is matched by description rather than status code, and First throws if
                // no description matches.
                viewModel.CalendarDayType = AcademicCalendar.CalendarDayTypes.First(i => i.DayStatusDescription.Equals(selectedDay.DayStatusDescription));

                viewModel.CalendarEvents = AcademicCalendar.CalendarEvents.Where(d => d.EventStartDate.Date == dt.Date).ToList();

                return Task.CompletedTask;
            });
        }

        [RelayCommand]
        private async Task PresentColorCodesAsync()
        {
            // Passes this page model itself, so the sheet shows the already loaded
            // AcademicCalendar rather than a fresh instance.
            await _bottomSheetService.ShowBottomSheetAsync<SchoolCalendarPageModel>("CalendarDayColorsView", this);
        }
    }
}
