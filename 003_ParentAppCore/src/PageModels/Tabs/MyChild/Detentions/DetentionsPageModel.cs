/*
 * Loads detentions once from the data service and splits them into upcoming ones (today onward,
 * earliest first) and previous ones (before today, newest date first). It also marks every
 * detention day with a red chip on a calendar. Picking a calendar date fills a filtered list with
 * that day's detentions and hides the other two sections, and clearing the date shows them again.
 * Several visibility flags are computed from the three collections, so each collection setter
 * re-raises those flags. Tapping a detention copies it into a DetentionDetail and navigates to the
 * details route, and every initialization logs a page visit in the background.
 */
using System.Collections.ObjectModel;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Detentions;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.Detentions;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Detentions;

/// <summary>
/// Flat copy of one detention, sent as a navigation parameter; Time carries the detention's raw
/// Times range text unchanged.
/// </summary>
public class DetentionDetail
{
    public string DetentionType { get; set; }
    public string Teacher { get; set; }
    public DateTime Date { get; set; }
    public string Session { get; set; }
    public string Room { get; set; }
    public string Subject { get; set; }
    public string Time { get; set; }
    public string DetentionTrigger { get; set; }
    public string Attended { get; set; }
    public string Comment { get; set; }
}
public partial class DetentionsPageModel : PageModelBase
{
    readonly IPageService _pageService;
    readonly IAppEnvironment _appEnvironment;
    readonly IDetentionDataServices _detentionDataServices;
    readonly IUserDataServices _userDataServices;

    public DetentionsPageModel(IPageService pageService, IAppEnvironment appEnvironment, IDetentionDataServices detentionDataServices, IUserDataServices userDataServices)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _detentionDataServices = detentionDataServices;
        _userDataServices = userDataServices;

        // The title comes from the school configuration once, at construction, and is not
        // refreshed later.
        NavigationTitle = _appEnvironment.SchoolConfiguration.QUALEDORDetentionsTitle;
    }

    public override async Task InitializeAsync()
    {
        // Fetching and list building run only while IsInitialized is false, while the activity log
        // further down runs on every call.
        if (IsInitialized == false)
        {
            AllDetentions = (await _detentionDataServices.GetDetentionsAsync(-1, null)).ToObservableCollection();

            // Comparing only the date part puts detentions happening today in the upcoming list.
            // Within a day they are ordered by the text before the first '-', so "09:00 - 10:00"
            // sorts by "09:00".
            UpcomingDetentions = AllDetentions
                .Where(d => d.Date.Date >= DateTime.Today)
                .OrderBy(ud => ud.Date)
                .ThenBy(d => d.Times.Split('-')[0].Trim())
                .ToObservableCollection();

            // Days are ordered newest first but times within a day stay ascending, because ThenBy
            // keeps its own ascending direction.
            PreviousDetentions = AllDetentions
                .Where(d => d.Date.Date < DateTime.Today)
                .OrderByDescending(ud => ud.Date)
                .ThenBy(d => d.Times.Split('-')[0].Trim())
                .ToObservableCollection();

            // These flags are set directly here and are not derived from the collections, so the
            // filter commands must reset them by hand.
            ShowUpcomingDetentions = UpcomingDetentions.Any();
            ShowPreviousDetentions = PreviousDetentions.Any();

            // One array instance is shared by every chip created below.
            var chipColors = new[] { Colors.Red };
            foreach (var det in AllDetentions)
            {
                // Special days are de-duplicated by calendar day, so three detentions on one day
                // add a single entry, keeping the first detention's full DateTime.
                var chic = SpecialDays.FirstOrDefault(i => i.EventDate.Date == det.Date.Date);

                if (chic == null)
                {
                    SpecialDays.Add(new()
                    {
                        EventDate = det.Date,
                        ChipColors = chipColors
                    });
                }
            }
        }

        // The save is not awaited, so navigation is not delayed by it; any exception goes to
        // LogException instead of surfacing.
        _userDataServices.SaveUserActivityAsync(QUALEDORUserActivityType.DetentionsPage, -1, null).SafeFireAndForget(onException: ex =>
        {
            LogException(ex);
        });
    }

    ObservableCollection<CalendarSpecialDay> _specialDays = new();
    public ObservableCollection<CalendarSpecialDay> SpecialDays
    {
        get => _specialDays;
        set => SetProperty(ref _specialDays, value);
    }

    ObservableCollection<DetentionDTO> _allDetentions = new();
    public ObservableCollection<DetentionDTO> AllDetentions
    {
        get => _allDetentions;
        set
        {
            // The command's name is re-raised as well, so bindings to the command re-read it.
            if (SetProperty(ref _allDetentions, value))
            {
                OnPropertyChanged(nameof(FilteredDateChangedCommand));
            }
        }
    }

    ObservableCollection<DetentionDTO> _upcomingDetentions = new();
    public ObservableCollection<DetentionDTO> UpcomingDetentions
    {
        get => _upcomingDetentions;
        set
        {
            if (SetProperty(ref _upcomingDetentions, value))
            {
                // These notifications fire only when a new collection is assigned; in-place edits
                // such as Clear do not pass through this setter.
                OnPropertyChanged(nameof(IsNoDataMessageVisible));
                OnPropertyChanged(nameof(ShowNoFilteredDetentions));
                OnPropertyChanged(nameof(FilteredDateChangedCommand));
                OnPropertyChanged(nameof(ClearFilterCommand));
            }
        }
    }

    ObservableCollection<DetentionDTO> _previousDetentions = new();
    public ObservableCollection<DetentionDTO> PreviousDetentions
    {
        get => _previousDetentions;
        set
        {
            if (SetProperty(ref _previousDetentions, value))
            {
                OnPropertyChanged(nameof(IsNoDataMessageVisible));
                OnPropertyChanged(nameof(ShowNoFilteredDetentions));
                OnPropertyChanged(nameof(FilteredDateChangedCommand));
                OnPropertyChanged(nameof(ClearFilterCommand));
            }
        }
    }

    /// <summary>
    /// Set only to null by ClearFilter; nothing else in this class reads it.
    /// </summary>
    DateTime? _myDate;
    public DateTime? MyDate
    {
        get => _myDate;
        set => SetProperty(ref _myDate, value);
    }

    DateTime? _filteredDate;
    public DateTime? FilteredDate
    {
        get => _filteredDate;
        set
        {
            if (SetProperty(ref _filteredDate, value))
            {
                OnPropertyChanged(nameof(FormatFilteredDate));
            }
        }
    }

    /// <summary>
    /// Gives an empty string while no filter date is set.
    /// </summary>
    public string FormatFilteredDate => FilteredDate.HasValue ? FormatDate(FilteredDate.Value) : "";

    ObservableCollection<DetentionDTO> _detentionsFiltered = new();
    public ObservableCollection<DetentionDTO> DetentionsFiltered
    {
        get => _detentionsFiltered;
        set
        {
            if (SetProperty(ref _detentionsFiltered, value))
            {
                OnPropertyChanged(nameof(ShowNoFilteredDetentions));
                OnPropertyChanged(nameof(IsNoDataMessageVisible));
                OnPropertyChanged(nameof(FilteredDateChangedCommand));
                OnPropertyChanged(nameof(ClearFilterCommand));
            }
        }
    }

    string _navigationTitle;
    public string NavigationTitle
    {
        get => _navigationTitle;
        set => SetProperty(ref _navigationTitle, value);
    }

    bool _showUpcomingDetentions;
    public bool ShowUpcomingDetentions
    {
        get => _showUpcomingDetentions;
        set => SetProperty(ref _showUpcomingDetentions, value);
    }

    bool _showPreviousDetentions;
    public bool ShowPreviousDetentions
    {
        get => _showPreviousDetentions;
        set => SetProperty(ref _showPreviousDetentions, value);
    }

    /// <summary>
    /// True when some detentions exist but the filtered list is empty, which covers both the
    /// no-filter case and a chosen date with no detentions.
    /// </summary>
    public bool ShowNoFilteredDetentions
    {
        get
        {
            return !IsNoDataMessageVisible && !DetentionsFiltered.Any();
        }
    }

    public bool IsNoDataMessageVisible
    {
        get
        {
            // True only when all three collections are empty.
            return !DetentionsFiltered.Any() && !PreviousDetentions.Any() && !UpcomingDetentions.Any();
        }
    }

    public string NoDataMessage
    {
        get
        {
            // The student name is read at every get, so it reflects the currently selected
            // student.
            return $"No scheduled detentions for {_appEnvironment.SelectedUser.SelectedStudent.FullName}.";
        }
    }

    public string FormatDate(DateTime date)
    {
        // The date part uses the current culture's month abbreviation, then a two-digit day and
        // the year. The weekday is the enum name, so it is always English, such as "Monday".
        return $"{date.ToString("MMM dd yyyy")}, {date.DayOfWeek}";
    }

    [RelayCommand]
    void FilteredDateChanged(DateTime? date)
    {
        // FilteredDate is assigned before branching so the formatted label updates in both
        // branches.
        FilteredDate = date;
        if (date == null)
        {
            // ClearFilter sets FilteredDate to null again, which changes nothing and raises no
            // notification.
            ClearFilter();
        }
        else
        {
            // Only the start-time text orders this list, because every item in it shares the same
            // date.
            DetentionsFiltered = AllDetentions
                .Where(i => i.Date.Date == date.Value.Date)
                .OrderBy(d => d.Times.Split('-')[0].Trim())
                .ToObservableCollection();

            ShowUpcomingDetentions = false;
            ShowPreviousDetentions = false;
        }
    }

    [RelayCommand]
    void ClearFilter()
    {
        FilteredDate = null;
        // This empties the existing collection in place instead of assigning a new one.
        DetentionsFiltered.Clear();
        MyDate = null;
        // The sections return only if they have items, matching the rule used in InitializeAsync.
        ShowUpcomingDetentions = UpcomingDetentions.Any();
        ShowPreviousDetentions = PreviousDetentions.Any();
    }

    [RelayCommand]
    async Task DetentionDetailTappedAsync(DetentionDTO detentionResult)
    {
        // Only these ten fields are copied; the DTO itself is not passed on.
        DetentionDetail detentionDetail = new()
        {
            Teacher = detentionResult.Teacher,
            Date = detentionResult.Date,
            Subject = detentionResult.Subject,
            Session = detentionResult.Session,
            Room = detentionResult.Room,
            Time = detentionResult.Times,
            DetentionType = detentionResult.DetentionType,
            DetentionTrigger = detentionResult.DetentionTrigger,
            Attended = detentionResult.Attended,
            Comment = detentionResult.Comment
        };

        // The keys come from nameof, so the receiving page must look up "detentionDetail" and
        // "NavigationTitle". The detail page's title is fixed text rather than the configured one.
        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.DetentionDetails}", new Dictionary<string, object>
        {
            { nameof(detentionDetail), detentionDetail },
            { nameof(NavigationTitle), "Detention Details" }
        });
    }
}
