/*
 * Drives a child's behaviour tab. InitializeAsync reads school configuration flags, colours and
 * titles, loads the first school year, and fetches that year's chronological events. It then gives
 * each event an icon and colour by matching its EventType to the configured titles. When the
 * segmented view is enabled, it fetches a second event set for the same year, which fills the
 * summary counts, pie chart, year-to-date and all-time points and the point-bearing actions.
 * Finally it sets the navigation title and records the page visit without waiting. The two relay
 * commands switch between the events and points tabs and open an event's details.
 */
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Shapes;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Behaviour;
using ParentApp.Core.Contracts.DataServices.Curriculum;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.Behaviour;
using ParentApp.Core.Models.WebServices.Curriculum;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;
using System.Collections.ObjectModel;

namespace ParentApp.Core.PageModels.Tabs.MyChild.Behaviour;

public partial class BehaviourPageModel : PageModelBase
{
    /// <summary>
    /// Services used by InitializeAsync and the two commands: years and both event sets come from
    /// the timetable and event-record services, and page visits are recorded through the user
    /// service.
    /// </summary>
    private readonly IPageService pageService;
    private readonly ITimetableDataServices timetableDataServices;
    private readonly IEventRecordsDataServices eventRecordsDataServices;
    private readonly IUserDataServices userDataServices;

    public IAppEnvironment AppEnvironment { get; }

    private string navigationTitle = default!;
    /// <summary>
    /// Each bindable property below follows the same pattern: the private setter returns early when
    /// the value is unchanged, so PropertyChanged is raised only on a real change. Strings compare
    /// ordinally, so a change in letter case alone still counts as a change.
    /// </summary>
    public string NavigationTitle
    {
        get => navigationTitle;
        private set
        {
            if (string.Equals(navigationTitle, value, StringComparison.Ordinal))
                return;

            navigationTitle = value;
            OnPropertyChanged();
        }
    }

    private int eventSummaryPositive;
    /// <summary>
    /// Counts of events whose EventType equals PositiveTitle, NegativeTitle or NeutralTitle. They
    /// are set only when the segmented view is shown, and they feed the pie chart items.
    /// </summary>
    public int EventSummaryPositive
    {
        get => eventSummaryPositive;
        private set
        {
            if (eventSummaryPositive == value)
                return;

            eventSummaryPositive = value;
            OnPropertyChanged();
        }
    }

    private int eventSummaryNegative;
    public int EventSummaryNegative
    {
        get => eventSummaryNegative;
        private set
        {
            if (eventSummaryNegative == value)
                return;

            eventSummaryNegative = value;
            OnPropertyChanged();
        }
    }

    private int eventSummaryNeutral;
    public int EventSummaryNeutral
    {
        get => eventSummaryNeutral;
        private set
        {
            if (eventSummaryNeutral == value)
                return;

            eventSummaryNeutral = value;
            OnPropertyChanged();
        }
    }

	/// <summary>
	/// The setter is never called in this class. InitializeAsync adds to the existing collection,
	/// so the bound view sees Add notifications rather than a property change.
	/// </summary>
	ObservableCollection<BehaviourPieChartItem> behaviourPieChartItems = new();
    public ObservableCollection<BehaviourPieChartItem> BehaviourPieChartItems
    {
        get => behaviourPieChartItems;
        private set
        {
            if (Equals(behaviourPieChartItems, value))
                return;

            behaviourPieChartItems = value;
            OnPropertyChanged();
        }
    }

	/// <summary>
	/// Filled in the same order as BehaviourPieChartItems (positive, negative, neutral), so index i
	/// in both collections refers to the same category.
	/// </summary>
	ObservableCollection<Brush> behaviourPieChartPalette = new ();
    public ObservableCollection<Brush> BehaviourPieChartPalette
    {
        get => behaviourPieChartPalette;
        private set
        {
            if (Equals(behaviourPieChartPalette, value))
                return;

            behaviourPieChartPalette = value;
            OnPropertyChanged();
        }
    }

    private int ytdactual;
    /// <summary>
    /// Net sum of the Adjustment values for the year, backed by the field ytdactual.
    /// </summary>
    public int YTDOverall
    {
        get => ytdactual;
        private set
        {
            if (ytdactual == value)
                return;

            ytdactual = value;
            OnPropertyChanged();
        }
    }

    private int ytdnegative;
    public int YTDNegative
    {
        get => ytdnegative;
        private set
        {
            if (ytdnegative == value)
                return;

            ytdnegative = value;
            OnPropertyChanged();
        }
    }

    private int ytdpositive;
    public int YTDPositive
    {
        get => ytdpositive;
        private set
        {
            if (ytdpositive == value)
                return;

            ytdpositive = value;
            OnPropertyChanged();
        }
    }

    private int alltimeactual;
    /// <summary>
    /// Taken directly from the first entry of the service's all-time totals; nothing here adds it
    /// up.
    /// </summary>
    public int AllTimeOverall
    {
        get => alltimeactual;
        private set
        {
            if (alltimeactual == value)
                return;

            alltimeactual = value;
            OnPropertyChanged();
        }
    }

    private int alltimenegative;
    public int AllTimeNegative
    {
        get => alltimenegative;
        private set
        {
            if (alltimenegative == value)
                return;

            alltimenegative = value;
            OnPropertyChanged();
        }
    }

    private int alltimepositive;
    public int AllTimePositive
    {
        get => alltimepositive;
        private set
        {
            if (alltimepositive == value)
                return;

            alltimepositive = value;
            OnPropertyChanged();
        }
    }

    private string positiveTitle = default!;
    /// <summary>
    /// Configured display names for the three event types. They are also the keys that event
    /// EventType values are matched against, using exact ordinal equality.
    /// </summary>
    public string PositiveTitle
    {
        get => positiveTitle;
        private set
        {
            if (string.Equals(positiveTitle, value, StringComparison.Ordinal))
                return;

            positiveTitle = value;
            OnPropertyChanged();
        }
    }

    private string neutralTitle = default!;
    public string NeutralTitle
    {
        get => neutralTitle;
        private set
        {
            if (string.Equals(neutralTitle, value, StringComparison.Ordinal))
                return;

            neutralTitle = value;
            OnPropertyChanged();
        }
    }

    private string negativeTitle = default!;
    public string NegativeTitle
    {
        get => negativeTitle;
        private set
        {
            if (string.Equals(negativeTitle, value, StringComparison.Ordinal))
                return;

            negativeTitle = value;
            OnPropertyChanged();
        }
    }

    private List<BehaviourActionDTO>? behaviourActions;
    /// <summary>
    /// Holds only the actions whose Points is not null; it stays null until the segmented view has
    /// loaded.
    /// </summary>
    public List<BehaviourActionDTO>? BehaviourActions
    {
        get => behaviourActions;
        private set
        {
            if (Equals(behaviourActions, value))
                return;

            behaviourActions = value;
            OnPropertyChanged();
        }
    }

    private IEnumerable<GetChronologicalBehaviourEventsResponseModelDTO> behaviourEvents = default!;
    /// <summary>
    /// Typed as IEnumerable but always assigned an ObservableCollection here, so bindings receive
    /// change notifications from the collection.
    /// </summary>
    public IEnumerable<GetChronologicalBehaviourEventsResponseModelDTO> BehaviourEvents
    {
        get => behaviourEvents;
        private set
        {
            if (Equals(behaviourEvents, value))
                return;

            behaviourEvents = value;

            OnPropertyChanged();
        }
    }

    private bool shouldDisplaySegmentedSelection;
    /// <summary>
    /// True when any summary feature is configured; it also gates the whole second fetch in
    /// InitializeAsync.
    /// </summary>
    public bool ShouldDisplaySegmentedSelection
    {
        get => shouldDisplaySegmentedSelection;
        private set
        {
            if (shouldDisplaySegmentedSelection == value)
                return;

            shouldDisplaySegmentedSelection = value;
            OnPropertyChanged();
        }
    }

    private bool isEventsTabVisible;
    /// <summary>
    /// Together with IsPointsTabVisible, this is driven by SegmentedButtonTapped, where index 0
    /// shows events and index 1 shows points.
    /// </summary>
    public bool IsEventsTabVisible
    {
        get => isEventsTabVisible;
        private set
        {
            if (isEventsTabVisible == value)
                return;

            isEventsTabVisible = value;
            OnPropertyChanged();
        }
    }

    private bool isPointsTabVisible;
    public bool IsPointsTabVisible
    {
        get => isPointsTabVisible;
        private set
        {
            if (isPointsTabVisible == value)
                return;

            isPointsTabVisible = value;
            OnPropertyChanged();
        }
    }

    private bool isYTDVisible;
    public bool IsYearToDateVisible
    {
        get => isYTDVisible;
        private set
        {
            if (isYTDVisible == value)
                return;

            isYTDVisible = value;
            OnPropertyChanged();
        }
    }

    private bool isAllTimeVisible;
    public bool IsAllTimeVisible
    {
        get => isAllTimeVisible;
        private set
        {
            if (isAllTimeVisible == value)
                return;

            isAllTimeVisible = value;
            OnPropertyChanged();
        }
    }

    private bool isLegendVisible;
    /// <summary>
    /// Set to true when any of the three legend flags is on. Nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool IsLegendVisible
    {
        get => isLegendVisible;
        private set
        {
            if (isLegendVisible == value)
                return;

            isLegendVisible = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Only stores the dependencies. All data loading waits until InitializeAsync is called.
    /// </summary>
    public BehaviourPageModel(IAppEnvironment appEnvironment, IPageService pageService, ITimetableDataServices timetableDataServices,
        IEventRecordsDataServices eventRecordsDataServices, IUserDataServices userDataServices)
    {
        AppEnvironment = appEnvironment;
        this.pageService = pageService;
        this.timetableDataServices = timetableDataServices;
        this.eventRecordsDataServices = eventRecordsDataServices;
        this.userDataServices = userDataServices;

        // Starts as an empty collection, so the list binding has a non-null source before loading
        // finishes.
        BehaviourEvents = new ObservableCollection<GetChronologicalBehaviourEventsResponseModelDTO>();

        // Matches the initial segment, index 0, so the events list shows first.
        IsEventsTabVisible = true;
    }

    private ImageSource positiveImageSource = default!;
    /// <summary>
    /// These icons and colours come from the configured hex strings. Color.FromArgb is given the
    /// raw configuration value here, without the '#' handling used for each event below.
    /// </summary>
    public ImageSource PositiveImageSource
    {
        get => positiveImageSource;
        private set
        {
            if (Equals(positiveImageSource, value))
                return;

            positiveImageSource = value;
            OnPropertyChanged();
        }
    }

    private Color positiveTextColor = default!;
    public Color PositiveTextColor
    {
        get => positiveTextColor;
        private set
        {
            if (Equals(positiveTextColor, value))
                return;

            positiveTextColor = value;
            OnPropertyChanged();
        }
    }

    private ImageSource neutralImageSource = default!;
    public ImageSource NeutralImageSource
    {
        get => neutralImageSource;
        private set
        {
            if (Equals(neutralImageSource, value))
                return;

            neutralImageSource = value;
            OnPropertyChanged();
        }
    }

    private Color neutralTextColor = default!;
    public Color NeutralTextColor
    {
        get => neutralTextColor;
        private set
        {
            if (Equals(neutralTextColor, value))
                return;

            neutralTextColor = value;
            OnPropertyChanged();
        }
    }

    private ImageSource negativeImageSource = default!;
    public ImageSource NegativeImageSource
    {
        get => negativeImageSource;
        private set
        {
            if (Equals(negativeImageSource, value))
                return;

            negativeImageSource = value;
            OnPropertyChanged();
        }
    }

    private Color negativeTextColor = default!;
    public Color NegativeTextColor
    {
        get => negativeTextColor;
        private set
        {
            if (Equals(negativeTextColor, value))
                return;

            negativeTextColor = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Every data step is inside one try block, so a failure in any service call or lookup is
    /// logged and the remaining steps in the block are skipped. The navigation title and activity
    /// save after the block still run, except when the early return below is taken.
    /// </summary>
    public override async Task InitializeAsync()
    {
        try
        {
            bool showAllTime = AppEnvironment.SchoolConfiguration.QUALEDORBehaviourShowTotalPointsAllTime;
            bool showYearToDate = AppEnvironment.SchoolConfiguration.QUALEDORBehaviourShowTotalPointsYTD;

            string showSelectedActionIDs = AppEnvironment.SchoolConfiguration.QUALEDORBehaviourShowSelectedActionIDs;

            // Example: YTD off, all-time off, and selected action IDs set to any non-empty string
            // gives true. With all three off or empty, it is false and the second fetch is
            // skipped.
            ShouldDisplaySegmentedSelection = showYearToDate || showAllTime || !string.IsNullOrEmpty(showSelectedActionIDs);

            IsYearToDateVisible = showYearToDate;
            IsAllTimeVisible = showAllTime;

            var yearDTOCollection = await timetableDataServices.GetYearsAsync(-1);

			// First() throws if the years list is empty. The catch block below handles that and
			// leaves the events list empty.
			var behaviourDTO = await eventRecordsDataServices.GetChronologicalBehaviourEventsAsync(yearDTOCollection.Item1.First().YearID);

            BehaviourEvents = behaviourDTO.StudentEventsList.ToObservableCollection();

            // These must be set before the loop below, because the loop compares each EventType
            // against them.
            PositiveTitle = AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesPositiveText;
            NegativeTitle = AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesNegativeText;
            NeutralTitle = AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesNaturalText;

            // The summary icon uses size 20. Each event's icon below uses the same glyph at size
            // 24.
            var positiveImageSourceThumbsup = new FontImageSource()
            {
                Glyph = "\uF5B8",
                FontFamily = "Regular",
                Size = 20,
                Color = Color.FromArgb(AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesPositiveColor)
            };

            PositiveImageSource = positiveImageSourceThumbsup;

            PositiveTextColor = Color.FromArgb(AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesPositiveColor);

            var neutralImageSourcePerson = new FontImageSource()
            {
                Glyph = "\uE373",
                FontFamily = "Regular",
                Size = 20,
                Color = Color.FromArgb(AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesNaturalColor),
            };

            NeutralImageSource = neutralImageSourcePerson;

            NeutralTextColor = Color.FromArgb(AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesNaturalColor);

            var negativeImageSourceThumbsDown = new FontImageSource()
            {
                Glyph = "\uE384",
                FontFamily = "Regular",
                Size = 20,
                Color = Color.FromArgb(AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesNegativeColor)
            };

            NegativeImageSource = negativeImageSourceThumbsDown;

            NegativeTextColor = Color.FromArgb(AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesNegativeColor);

            // The DTOs changed here are the same objects that ToObservableCollection put into
            // BehaviourEvents, assuming it does not clone them. An event whose type matches none
            // of the three titles keeps whatever EventIcon and EventIconColor it already had.
            foreach (var behaviourEvent in behaviourDTO.StudentEventsList)
            {
                if (behaviourEvent.EventType == PositiveTitle)
                {
                    var positiveThumbsupHex = AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesPositiveColor;

                    // Normalises the configured colour for the per-event string. For example,
                    // "3A7F2B" becomes "#3A7F2B", while "#3A7F2B" stays as it is.
                    if (positiveThumbsupHex.StartsWith("#") == false)
                        positiveThumbsupHex = "#" + positiveThumbsupHex;

                    behaviourEvent.EventIconColor = positiveThumbsupHex;

                    behaviourEvent.EventIcon = new FontImageSource()
                    {
                        Glyph = "\uF5B8",
                        FontFamily = "Regular",
                        Size = 24,
                        Color = Color.FromArgb(positiveThumbsupHex)
                    };
                }
                else if (behaviourEvent.EventType == NegativeTitle)
                {
                    var negativeThumbsdownHex = AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesNegativeColor;

                    if (negativeThumbsdownHex.StartsWith("#") == false)
                        negativeThumbsdownHex = "#" + negativeThumbsdownHex;

                    behaviourEvent.EventIconColor = negativeThumbsdownHex;

                    behaviourEvent.EventIcon = new FontImageSource()
                    {
                        Glyph = "\uE384",
                        FontFamily = "Regular",
                        Size = 24,
                        Color = Color.FromArgb(negativeThumbsdownHex)
                    };
                }
                else if (behaviourEvent.EventType == NeutralTitle)
                {
                    var neutralPersonHex = AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesNaturalColor;

                    if (neutralPersonHex.StartsWith("#") == false)
                        neutralPersonHex = "#" + neutralPersonHex;

                    behaviourEvent.EventIconColor = neutralPersonHex;

                    behaviourEvent.EventIcon = new FontImageSource()
                    {
                        Glyph = "\uE373",
                        FontFamily = "Regular",
                        Size = 24,
                        Color = Color.FromArgb(neutralPersonHex),
                    };
                }
            }

            // Everything below depends on the segmented view being enabled; otherwise counts,
            // chart, points and actions keep their defaults.
            if (ShouldDisplaySegmentedSelection)
            {
                // The years are requested again. FirstOrDefault lets an empty list be handled by
                // the check below instead of throwing.
                var yearDTO = (await timetableDataServices.GetYearsAsync(-1)).Item1.FirstOrDefault();

                // This return leaves InitializeAsync entirely, so the navigation title and
                // activity save after the try block do not run on this path.
                if (yearDTO is null)
                    return;

                var collection = await eventRecordsDataServices.GetBehaviourEventsAsync(yearDTO!.YearID, -1);

                // These counts come from the second fetch, collection.BehaviourEvents, not from
                // the chronological list above.
                EventSummaryPositive = collection.BehaviourEvents.Count(e => e.EventType == PositiveTitle);
                EventSummaryNegative = collection.BehaviourEvents.Count(e => e.EventType == NegativeTitle);
                EventSummaryNeutral = collection.BehaviourEvents.Count(e => e.EventType == NeutralTitle);

                // Each call appends to these collections, so running InitializeAsync again would
                // add a second set of three entries after the first.
                BehaviourPieChartPalette.Add(new SolidColorBrush() { Color = Color.FromArgb(AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesPositiveColor) });
                BehaviourPieChartPalette.Add(new SolidColorBrush() { Color = Color.FromArgb(AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesNegativeColor) });
                BehaviourPieChartPalette.Add(new SolidColorBrush() { Color = Color.FromArgb(AppEnvironment.SchoolConfiguration.QUALEDORBehaviourModuleEventTypesNaturalColor) });

                // Val uses the counts set just above, so those counts must be assigned first.
                BehaviourPieChartItems.Add(new BehaviourPieChartItem() { Name = PositiveTitle, Val = EventSummaryPositive });
                BehaviourPieChartItems.Add(new BehaviourPieChartItem() { Name = NegativeTitle, Val = EventSummaryNegative });
                BehaviourPieChartItems.Add(new BehaviourPieChartItem() { Name = NeutralTitle, Val = EventSummaryNeutral });

                bool isLegend =
                    AppEnvironment.SchoolConfiguration.IsBehaviourPositiveLegendVisible ||
                    AppEnvironment.SchoolConfiguration.IsBehaviourNegativeLegendVisible ||
                    AppEnvironment.SchoolConfiguration.IsBehaviourNeutralLegendVisible;

                if (isLegend)
                    IsLegendVisible = true;

                // Example: adjustments +3, -2, +1, 0 give an overall of 2, positive 4 and negative
                // -2. Zero goes into neither the positive nor the negative total, and YTDNegative
                // is never above zero.
                YTDOverall = collection.BehaviourEvents.Sum(e => e.Adjustment);
                YTDPositive = collection.BehaviourEvents.Where(e => e.Adjustment > 0).Sum(e => e.Adjustment);
                YTDNegative = collection.BehaviourEvents.Where(e => e.Adjustment < 0).Sum(e => e.Adjustment);

                // First() throws if no all-time entry is returned. That is caught below, leaving
                // BehaviourActions unset.
                AllTimeOverall = collection.AllTimePointsCollection.First().ShowTotalPointsAllTime;
                AllTimePositive = collection.AllTimePointsCollection.First().PositivePointsAllTime;
                AllTimeNegative = collection.AllTimePointsCollection.First().NegativePointsAllTime;

                BehaviourActions = collection.BehaviourActions.Where(a => a.Points != null).ToList();
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }

        // The module name match is exact and case-sensitive. If no module named "Behaviour"
        // exists, the literal "Behaviour" is used as the title.
        var behaviour = AppEnvironment.SchoolConfiguration.AppModules.FirstOrDefault(m => m.Name.Equals("Behaviour"));

        NavigationTitle = behaviour is not null ? behaviour.Title : "Behaviour";

        // Not awaited: InitializeAsync finishes without waiting for the activity save, and any
        // failure goes to the handler, which only logs it.
        userDataServices.SaveUserActivityAsync(QUALEDORUserActivityType.BehaviourPage).
            SafeFireAndForget(ex =>
            {
                LogException(ex);
                return;
            });
    }

    /// <summary>
    /// The toolkit generates BehaviorEventTappedCommand from this method, dropping the Async
    /// suffix; the view binds to that command name.
    /// </summary>
    [RelayCommand]
    private async Task BehaviorEventTappedAsync(GetChronologicalBehaviourEventsResponseModelDTO eventsResponseModelDTO)
    {
        // The key is the parameter name "eventsResponseModelDTO", so the details page must read
        // the tapped event under that exact key.
        var parameters = new Dictionary<string, object>
        {
            { nameof(eventsResponseModelDTO), eventsResponseModelDTO }
        };

        await pageService.NavigateToAsync($"/{BRANELORNavigationRoute.BehaviourDetails}",
            parameters);
    }

    /// <summary>
    /// Exposed as SegmentedButtonTappedCommand. Any index other than 0 or 1 hides both tabs.
    /// </summary>
    [RelayCommand]
    private void SegmentedButtonTapped(int index)
    {
        IsEventsTabVisible = index == 0;
        IsPointsTabVisible = index == 1;
    }
}
