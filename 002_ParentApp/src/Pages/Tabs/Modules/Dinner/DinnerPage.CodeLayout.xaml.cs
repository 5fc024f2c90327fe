/*
 * Builds the dinner page's view tree in code. A toolbar chip shows the dinner money balance, and
 * segmented buttons sit above three panels (weekly menu, ordered dinners, payments) that share row
 * 1 of the root grid; view-model flags decide which panel is visible. Row templates come from
 * factory methods passed to DataTemplate, so each list row is built on demand. The constructor
 * must call InitializeComponent first, because SfListViewDinnerMenu is only assigned there.
 */
using AppFramework.Controls;
using AppFramework.Controls.WelnelorInput;
using AppFramework.Controls.WelnelorSegmentedButton;
using AppFramework.Controls.Chip;
using AppFramework.Pages.Base;
using CommunityToolkit.Maui.Converters;

namespace ParentApp.Pages.Tabs.Modules.Dinner;

public partial class DinnerPage : ContentPageBase
{
    /// <summary>
    /// Static, so the flag is shared by every DinnerPage instance for the life of the process.
    /// </summary>
    static bool loaded = false;

    public DinnerPage()
    {
        this.InitializeComponent();

        if (loaded is false)
        {
            loaded = true;

            // Runs only for the first page constructed; later instances skip the buffer increase.
            ListViewHelper.IncreaseSourceBuffer(this.SfListViewDinnerMenu);
        }
    }


    private void InitializeComponent()
    {
        var invertedBoolConverter = new InvertedBoolConverter();

        var disabledDateTemplate = new DataTemplate(this.LoadDisabledDateTemplate);
        var selectMenuTemplate = new DataTemplate(this.LoadSelectMenuTemplate);
        var selectedMenuTemplate = new DataTemplate(this.LoadSelectedMenuTemplate);
        var selectedLockedMenuTemplate = new DataTemplate(this.LoadSelectedLockedMenuTemplate);

        var dinnerMenuTemplateSelector = new DinnerMenuTemplateSelector
        {
            DisabledDateTemplate = disabledDateTemplate,
            SelectedMenuTemplate = selectedMenuTemplate,
            SelectedLockedMenuTemplate = selectedLockedMenuTemplate,
            SelectMenuTemplate = selectMenuTemplate
        };

        this.Resources = new ResourceDictionary
        {
            { "InvertedBoolConverter", invertedBoolConverter },
            { "DisabledDateTemplate", disabledDateTemplate },
            { "SelectMenuTemplate", selectMenuTemplate },
            { "SelectedMenuTemplate", selectedMenuTemplate },
            { "SelectedLockedMenuTemplate", selectedLockedMenuTemplate },
            { "DinnerMenuTemplateSelector", dinnerMenuTemplateSelector }
        };

        this.Title = "Dinner";

        // Toolbar: dinner money balance
        var toolbarGrid = new Grid { Margin = new Thickness(0, 0, 8, 0) };
        toolbarGrid.SetBinding(VisualElement.IsVisibleProperty, "IsDinnerMoneyVisible");

        var dinnerMoneyChip = new WelnelorChip();
        dinnerMoneyChip.SetBinding(WelnelorChip.TitleProperty, new Binding("DinnerMoneyAmount", stringFormat: "£{0:F2}"));
        dinnerMoneyChip.SetBinding(WelnelorChip.ImageProperty, "DinnerMoneyWalletImage");
        dinnerMoneyChip.SetBinding(WelnelorChip.ChipTextColorProperty, "DinnerMoneyTextColor");
        dinnerMoneyChip.SetBinding(WelnelorChip.ChipBackgroundColorProperty, "DinnerMoneyBackgroundColor");
        toolbarGrid.Children.Add(dinnerMoneyChip);

        var dinnerMoneyButton = new Button { BackgroundColor = Colors.Transparent };
        dinnerMoneyButton.SetBinding(Button.CommandProperty, "PresentAddDinnerMoneyCommand");
        dinnerMoneyButton.SetBinding(VisualElement.IsEnabledProperty, "IsDinnerMoneyEnabled");
        toolbarGrid.Children.Add(dinnerMoneyButton);

        this.SetValue(ContentPageBase.ToolbarViewProperty, toolbarGrid);

        // Page content
        var rootGrid = new Grid
        {
            Margin = new Thickness(16),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            }
        };

        var segmentedMultiple = new WelnelorSegmentedMultiple();
        segmentedMultiple.SetBinding(VisualElement.IsVisibleProperty, "IsSegmentedMultipleVisible");
        segmentedMultiple.SetValue(WelnelorSegmentedMultiple.LeftButtonTitleProperty, "Menu");
        segmentedMultiple.SetValue(WelnelorSegmentedMultiple.MiddleButtonTitleProperty, "Ordered");
        segmentedMultiple.SetValue(WelnelorSegmentedMultiple.RightButtonTitleProperty, "Payments");
        segmentedMultiple.SetBinding(WelnelorSegmentedMultiple.IndexChangedCommandProperty, "SelectedIndexChangedCommand");
        rootGrid.Children.Add(segmentedMultiple);

        var segmentedTwin = new WelnelorSegmentedTwin();
        segmentedTwin.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSegmentedMultipleVisible", converter: invertedBoolConverter));
        segmentedTwin.SetValue(WelnelorSegmentedTwin.LeftButtonTitleProperty, "Ordered");
        segmentedTwin.SetValue(WelnelorSegmentedTwin.RightButtonTitleProperty, "Payments");
        segmentedTwin.SetBinding(WelnelorSegmentedTwin.IndexChangedCommandProperty, "SegmentedTwinSelectedIndexChangedCommand");
        rootGrid.Children.Add(segmentedTwin);

        // Weekly menu
        var menuGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        Grid.SetRow(menuGrid, 1);
        menuGrid.SetBinding(VisualElement.IsVisibleProperty, "IsDinnerMenuVisible");

        var weekGrid = new Grid
        {
            Margin = new Thickness(8),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };

        var previousWeekGrid = new Grid();
        previousWeekGrid.Children.Add(new Image
        {
            Source = ImageSource.FromFile("angle_left_regular.png"),
            WidthRequest = 16,
            HeightRequest = 16,
            VerticalOptions = LayoutOptions.Center
        });
        var previousWeekButton = new Button { BackgroundColor = Colors.Transparent };
        previousWeekButton.SetBinding(Button.CommandProperty, "DisplayPreviousWeekCommand");
        previousWeekGrid.Children.Add(previousWeekButton);
        weekGrid.Children.Add(previousWeekGrid);

        var weekStack = new HorizontalStackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            Spacing = 8
        };
        Grid.SetColumn(weekStack, 1);

        var weekCommencingLabel = new Label
        {
            Text = "Week Commencing",
            HorizontalTextAlignment = TextAlignment.Center,
            FontFamily = (string)Application.Current.Resources["FontMedium"],
            FontSize = 12
        };
        weekCommencingLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");
        weekStack.Children.Add(weekCommencingLabel);

        var weekStartLabel = new Label
        {
            FontFamily = (string)Application.Current.Resources["FontMedium"],
            FontSize = 12,
            HorizontalTextAlignment = TextAlignment.Center
        };
        weekStartLabel.SetBinding(Label.TextProperty, new Binding("DinnerMenuSelectionWeek.StartDate", stringFormat: "{0:dd/MM/yyyy}"));
        weekStartLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");
        weekStack.Children.Add(weekStartLabel);
        weekGrid.Children.Add(weekStack);

        var nextWeekGrid = new Grid();
        Grid.SetColumn(nextWeekGrid, 2);
        nextWeekGrid.Children.Add(new Image
        {
            Source = ImageSource.FromFile("angle_right_regular.png"),
            WidthRequest = 16,
            HeightRequest = 16,
            VerticalOptions = LayoutOptions.Center
        });
        var nextWeekButton = new Button { BackgroundColor = Colors.Transparent };
        nextWeekButton.SetBinding(Button.CommandProperty, "DisplayNextWeekCommand");
        nextWeekGrid.Children.Add(nextWeekButton);
        weekGrid.Children.Add(nextWeekGrid);

        menuGrid.Children.Add(weekGrid);

        this.SfListViewDinnerMenu = new Syncfusion.Maui.ListView.SfListView
        {
            AutoFitMode = Syncfusion.Maui.ListView.AutoFitMode.Height,
            SelectionMode = Syncfusion.Maui.ListView.SelectionMode.Multiple,
            ItemTemplate = dinnerMenuTemplateSelector
        };
        Grid.SetRow(this.SfListViewDinnerMenu, 1);
        this.SfListViewDinnerMenu.ItemTapped += this.SfListViewDinnerMenu_OnItemTapped;
        this.SfListViewDinnerMenu.SetBinding(Syncfusion.Maui.ListView.SfListView.ItemsSourceProperty, "DinnerSelectionDays");
        menuGrid.Children.Add(this.SfListViewDinnerMenu);

        rootGrid.Children.Add(menuGrid);

        // Ordered dinners
        var dinnersGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        Grid.SetRow(dinnersGrid, 1);
        dinnersGrid.SetBinding(VisualElement.IsVisibleProperty, "IsStudentDinnersVisible");

        var dinnersDateGrid = new Grid
        {
            Margin = new Thickness(8),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(16)),
                new ColumnDefinition(GridLength.Star)
            }
        };

        var dinnersFromInput = new WelnelorDateInput();
        dinnersFromInput.SetBinding(WelnelorDateInput.SelectedDateChangedCommandProperty, "DateSelectedCommand");
        dinnersFromInput.SetValue(WelnelorInputBase.IsLeftImageVisibleProperty, true);
        dinnersFromInput.SetValue(WelnelorInputBase.LeftImageProperty, ImageSource.FromFile("calendar_day_blue.png"));
        dinnersFromInput.SetValue(WelnelorInputBase.TitleProperty, "From");
        dinnersFromInput.SetBinding(WelnelorDateInput.SelectedDateProperty, "FromDate");
        dinnersDateGrid.Children.Add(dinnersFromInput);

        var dinnersToInput = new WelnelorDateInput();
        Grid.SetColumn(dinnersToInput, 2);
        dinnersToInput.SetBinding(WelnelorDateInput.SelectedDateChangedCommandProperty, "DateSelectedCommand");
        dinnersToInput.SetValue(WelnelorInputBase.IsLeftImageVisibleProperty, true);
        dinnersToInput.SetValue(WelnelorInputBase.LeftImageProperty, ImageSource.FromFile("calendar_day_blue.png"));
        dinnersToInput.SetValue(WelnelorInputBase.TitleProperty, "To");
        dinnersToInput.SetBinding(WelnelorDateInput.SelectedDateProperty, "ToDate");
        dinnersDateGrid.Children.Add(dinnersToInput);

        dinnersGrid.Children.Add(dinnersDateGrid);

        var dinnersListView = new ListView
        {
            HasUnevenRows = true,
            SelectionMode = ListViewSelectionMode.None,
            Margin = new Thickness(0, 16, 0, 0),
            ItemTemplate = new DataTemplate(this.LoadDinnerDetailsTemplate)
        };
        Grid.SetRow(dinnersListView, 1);
        dinnersListView.SetBinding(ListView.ItemsSourceProperty, "StudentDinnerDetails");
        dinnersGrid.Children.Add(dinnersListView);

        rootGrid.Children.Add(dinnersGrid);

        // Payments
        var paymentsGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        Grid.SetRow(paymentsGrid, 1);
        paymentsGrid.SetBinding(VisualElement.IsVisibleProperty, "IsStudentPaymentsVisible");

        var paymentsDateGrid = new Grid
        {
            Margin = new Thickness(8),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(16)),
                new ColumnDefinition(GridLength.Star)
            }
        };

        var paymentsFromInput = new WelnelorDateInput();
        paymentsFromInput.SetBinding(WelnelorDateInput.SelectedDateChangedCommandProperty, "PaymentsDateSelectedCommand");
        paymentsFromInput.SetValue(WelnelorInputBase.IsLeftImageVisibleProperty, true);
        paymentsFromInput.SetValue(WelnelorInputBase.LeftImageProperty, ImageSource.FromFile("calendar_day_blue.png"));
        paymentsFromInput.SetValue(WelnelorInputBase.TitleProperty, "From");
        paymentsFromInput.SetBinding(WelnelorDateInput.SelectedDateProperty, "PaymentsFromDate");
        paymentsDateGrid.Children.Add(paymentsFromInput);

        var paymentsToInput = new WelnelorDateInput();
        Grid.SetColumn(paymentsToInput, 2);
        paymentsToInput.SetBinding(WelnelorDateInput.SelectedDateChangedCommandProperty, "PaymentsDateSelectedCommand");
        paymentsToInput.SetValue(WelnelorInputBase.IsLeftImageVisibleProperty, true);
        paymentsToInput.SetValue(WelnelorInputBase.LeftImageProperty, ImageSource.FromFile("calendar_day_blue.png"));
        paymentsToInput.SetValue(WelnelorInputBase.TitleProperty, "To");
        paymentsToInput.SetBinding(WelnelorDateInput.SelectedDateProperty, "PaymentsToDate");
        paymentsDateGrid.Children.Add(paymentsToInput);

        paymentsGrid.Children.Add(paymentsDateGrid);

        var paymentsListView = new ListView
        {
            HasUnevenRows = true,
            SelectionMode = ListViewSelectionMode.None,
            Margin = new Thickness(0, 16, 0, 0),
            ItemTemplate = new DataTemplate(this.LoadDinnerPaymentTemplate)
        };
        Grid.SetRow(paymentsListView, 1);
        paymentsListView.SetBinding(ListView.ItemsSourceProperty, "StudentDinnerPayments");
        paymentsGrid.Children.Add(paymentsListView);

        rootGrid.Children.Add(paymentsGrid);

        // No data message
        var noDataStack = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        noDataStack.SetBinding(VisualElement.IsVisibleProperty, "IsAddDinnerMoneyButtonVisible");
        Grid.SetRow(noDataStack, 1);
        var noDataLabel = new Label();
        noDataLabel.SetBinding(Label.TextProperty, "NoDinnerDataMessage");
        noDataStack.Children.Add(noDataLabel);
        rootGrid.Children.Add(noDataStack);

        // Add dinner money
        var addDinnerMoneyGrid = new Grid { Margin = new Thickness(8) };
        Grid.SetRow(addDinnerMoneyGrid, 2);
        addDinnerMoneyGrid.SetBinding(VisualElement.IsVisibleProperty, "IsAddDinnerMoneyButtonVisible");

        var addDinnerMoneyButton = new WelnelorButton
        {
            Style = (Style)Application.Current.Resources["WelnelorPrimaryButton-Large"],
            Margin = new Thickness(0, 16, 0, 0)
        };
        addDinnerMoneyButton.SetValue(WelnelorButton.TextProperty, "Add Dinner Money");
        addDinnerMoneyButton.SetBinding(WelnelorButton.CommandProperty, "PresentAddDinnerMoneyCommand");
        addDinnerMoneyGrid.Children.Add(addDinnerMoneyButton);
        rootGrid.Children.Add(addDinnerMoneyGrid);

        this.Content = rootGrid;
    }

    /// <summary>
    /// Null until InitializeComponent assigns it.
    /// </summary>
    private Syncfusion.Maui.ListView.SfListView SfListViewDinnerMenu;

    // Row templates for the week's days (DinnerSelectionDay items, picked by DinnerMenuTemplateSelector)
    // and for the ordered dinners and payments lists.

    private object LoadSelectMenuTemplate() => this.CreateDinnerDayRow(false);

    private object LoadSelectedMenuTemplate() => this.CreateDinnerDayRow(true);

    /// <summary>
    /// Builds the same row as the selected template, so locked and unlocked selections look alike
    /// here.
    /// </summary>
    private object LoadSelectedLockedMenuTemplate() => this.CreateDinnerDayRow(true);

    private object LoadDisabledDateTemplate()
    {
        // The cast holds because CreateDinnerDayRow returns a VerticalStackLayout. Half opacity
        // dims disabled days.
        var row = (View)this.CreateDinnerDayRow(false);
        row.Opacity = 0.5;
        return row;
    }

    private object CreateDinnerDayRow(bool showSelectedMenu)
    {
        var dateLabel = new Label { FontFamily = (string)Application.Current.Resources["FontMedium"], FontSize = 14 };
        // For example, a date of 3 June 2024 shows as "Monday 03/06".
        dateLabel.SetBinding(Label.TextProperty, new Binding("SelectionDateTime", stringFormat: "{0:dddd dd/MM}"));
        dateLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray700");

        var row = new VerticalStackLayout { Padding = new Thickness(8) };
        row.Children.Add(dateLabel);

        // Only the selected templates add the chosen menu's name between the date and the
        // selection text.
        if (showSelectedMenu)
        {
            var menuLabel = new Label { FontSize = 12 };
            menuLabel.SetBinding(Label.TextProperty, "SelectedDinnerMenu.Name");
            menuLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");
            row.Children.Add(menuLabel);
        }

        var selectionLabel = new Label { FontSize = 12 };
        selectionLabel.SetBinding(Label.TextProperty, "SelectionText");
        selectionLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");
        row.Children.Add(selectionLabel);

        return row;
    }

    /// <summary>
    /// The dinner menu name and meal description become two detail labels under the date.
    /// </summary>
    private object LoadDinnerDetailsTemplate() => this.CreateHistoryRow("DinnerDate", "Cost", "DinnerMenuName", "MealDescription");

    private object LoadDinnerPaymentTemplate() => this.CreateHistoryRow("PaymentDate", "Amount", "PaymentMethod");

    /// <summary>
    /// A row of the ordered dinners or payments lists: the date and the item's details on the left,
    /// its amount in pounds on the right.
    /// </summary>
    private object CreateHistoryRow(string dateMember, string amountMember, params string[] detailMembers)
    {
        var dateLabel = new Label { FontFamily = (string)Application.Current.Resources["FontMedium"], FontSize = 14 };
        dateLabel.SetBinding(Label.TextProperty, new Binding(dateMember, stringFormat: "{0:dd/MM/yyyy}"));
        dateLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray700");

        var details = new VerticalStackLayout();
        details.Children.Add(dateLabel);
        foreach (var detailMember in detailMembers)
        {
            var detailLabel = new Label { FontSize = 12 };
            detailLabel.SetBinding(Label.TextProperty, detailMember);
            detailLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray600");
            details.Children.Add(detailLabel);
        }

        var amountLabel = new Label
        {
            FontFamily = (string)Application.Current.Resources["FontMedium"],
            FontSize = 14,
            VerticalOptions = LayoutOptions.Center
        };
        // An amount of 2.5 shows as "£2.50".
        amountLabel.SetBinding(Label.TextProperty, new Binding(amountMember, stringFormat: "£{0:F2}"));
        amountLabel.SetDynamicResource(Label.TextColorProperty, "BlueGray700");
        Grid.SetColumn(amountLabel, 1);

        var row = new Grid
        {
            Padding = new Thickness(8),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        row.Children.Add(details);
        row.Children.Add(amountLabel);
        // The ordered-dinner and payment lists are MAUI ListViews, which need a Cell, so the row
        // is wrapped in a ViewCell. The day rows for SfListView are returned as bare views.
        return new ViewCell { View = row };
    }
}
