/*
 * Shows a month calendar or a one-week calendar under a header whose arrows step back and forward.
 * It rebuilds a grid of CalendarDayView cells whenever the shown period or the selected date
 * changes, and marks cells for special days. Month mode keeps its period in _currentYear and
 * _currentMonth, and week mode keeps it in _currentWeekDateTime. UpdateCalendar reads these and
 * wipes the grid, so each caller then reapplies SpecialDays through AddSpecialDay, which finds a
 * cell with GetCalendarDayView. A tap sets SelectedDate and then runs DayTappedCommand. In week
 * mode, navigation obeys MinimumDate and MaximumDate, and UpdateNavigationButtons recolours the
 * arrows to match.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using AppFramework.Core.Models.Controls;

namespace AppFramework.Controls
{
    public class WelnelorCalendar : ContentView
    {
        /// <summary>
        /// Changes go through OnCalendarSpecialDayChanged, which marks the cells already in the
        /// grid. A null value applies nothing.
        /// </summary>
        public static readonly BindableProperty SpecialDaysProperty = BindableProperty.Create(nameof(SpecialDays), typeof(IEnumerable<CalendarSpecialDay>), typeof(WelnelorCalendar), null, BindingMode.OneWay, propertyChanged: OnCalendarSpecialDayChanged);
        public IEnumerable<CalendarSpecialDay>? SpecialDays
        {
            get { return (IEnumerable<CalendarSpecialDay>?)GetValue(SpecialDaysProperty); }
            // Bindings and styles call SetValue directly and skip this setter, so the equality
            // guard only matters for code that assigns the property. The same holds for the
            // setters below.
            set
            {
                if (Equals(SpecialDays, value))
                {
                    return;
                }
                SetValue(SpecialDaysProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only an ObservableCollection gets live updates. Any other IEnumerable is read when it is
        /// set and when the grid is rebuilt. The handler is never detached from the old collection, so a
        /// replaced collection can still reach this calendar.
        /// </summary>
        public static void OnCalendarSpecialDayChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Days are applied on top of what the grid already shows, and marks left by the
            // previous collection are not cleared here. Dates outside the visible period find no
            // cell and are skipped.
            if (bindable is WelnelorCalendar boundCalendar && newValue is IEnumerable<CalendarSpecialDay> existingDays)
            {
                foreach (var existingDay in existingDays)
                {
                    boundCalendar.AddSpecialDay(existingDay);
                }
            }
            if (newValue is ObservableCollection<CalendarSpecialDay> calendarSpecialDays)
            {
                // The lambda captures bindable, so each handler stays tied to the calendar that
                // received this collection.
                calendarSpecialDays.CollectionChanged += (sender, args) =>
                {
                    if (bindable is WelnelorCalendar calendar)
                    {
                        // A Reset carries no item lists, so the grid is rebuilt from the stored
                        // period instead. That rebuild drops every mark, and no special days are
                        // reapplied here.
                        if (args.Action == NotifyCollectionChangedAction.Reset)
                        {
                            calendar.UpdateCalendar(calendar._currentYear, calendar._currentMonth);
                            return;
                        }

                        // Additions are handled before removals. A Replace fills both lists, so
                        // the new item is applied first and the old one is removed afterwards,
                        // even when both share a date and so the same cell.
                        if (args.NewItems != null)
                        {
                            foreach (var newItem in args.NewItems)
                            {
                                if (newItem is CalendarSpecialDay calendarSpecialDay)
                                {
                                    calendar.AddSpecialDay(calendarSpecialDay);
                                }
                            }
                        }

                        if (args.OldItems != null)
                        {
                            foreach (var newItem in args.OldItems)
                            {
                                if (newItem is CalendarSpecialDay calendarSpecialDay)
                                {
                                    // Removal works by date only. RemoveSpecialDay clears the
                                    // cell's background and one dot, whichever special day put
                                    // them there.
                                    calendar.RemoveSpecialDay(calendarSpecialDay);
                                }
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Runs after SelectedDate is updated on a tap, with the tapped DateTime as its parameter.
        /// CanExecute is not consulted.
        /// </summary>
        public static readonly BindableProperty DayTappedCommandProperty = BindableProperty.Create(nameof(DayTappedCommand), typeof(ICommand), typeof(WelnelorCalendar), null, BindingMode.OneWay);
        public ICommand? DayTappedCommand
        {
            get { return (ICommand?)GetValue(DayTappedCommandProperty); }
            set
            {
                if (Equals(DayTappedCommand, value))
                {
                    return;
                }
                SetValue(DayTappedCommandProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Passed to each CalendarDayView as it is built, so a change only reaches cells made by
        /// later rebuilds.
        /// </summary>
        public static readonly BindableProperty ShouldHighlightSelectedDayProperty = BindableProperty.Create(nameof(ShouldHighlightSelectedDay), typeof(bool), typeof(WelnelorCalendar), true, BindingMode.OneWay);
        public bool ShouldHighlightSelectedDay
        {
            get { return (bool)GetValue(ShouldHighlightSelectedDayProperty); }
            set
            {
                if (ShouldHighlightSelectedDay == value) return;
                SetValue(ShouldHighlightSelectedDayProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defaults to false. The constructor builds the grid before any caller can set this
        /// property, so a calendar always starts in the month layout and turns weekly through
        /// OnIsWeeklyCalendarChanged.
        /// </summary>
        public static readonly BindableProperty IsWeeklyCalendarProperty = BindableProperty.Create(nameof(IsWeeklyCalendar), typeof(bool), typeof(WelnelorCalendar), false, BindingMode.OneWay, propertyChanged: OnIsWeeklyCalendarChanged);
        public bool IsWeeklyCalendar
        {
            get { return (bool)GetValue(IsWeeklyCalendarProperty); }
            set
            {
                if (IsWeeklyCalendar == value) return;
                SetValue(IsWeeklyCalendarProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Switching mode rebuilds the rows inside the existing grid. The grid's row definitions
        /// are reset to match the mode, and its column definitions stay the ones chosen at construction.
        /// </summary>
        public static void OnIsWeeklyCalendarChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is WelnelorCalendar calendar)
            {
                calendar._calendarGrid.RowDefinitions.Clear();
                for (int i = 0; i < (calendar.IsWeeklyCalendar ? 1 : 7); i++)
                {
                    calendar._calendarGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                }
                // Order matters here. The grid is cleared and refilled first, special days are
                // then reapplied to the new cells, and only after that are the arrow colours
                // refreshed.
                calendar.UpdateCalendar(calendar._currentYear, calendar._currentMonth);
                calendar.SetTitleLabelText();
                if (calendar.SpecialDays != null)
                {
                    foreach (var calendarSpecialDay in calendar.SpecialDays)
                    {
                        calendar.AddSpecialDay(calendarSpecialDay);
                    }
                }
                calendar.UpdateNavigationButtons();
            }
        }

        /// <summary>
        /// Only week-mode navigation and arrow colouring read MinimumDate and MaximumDate, and they
        /// compare by .Date, so the time part is ignored. Month navigation and taps are not limited
        /// by these bounds.
        /// </summary>
        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime?), typeof(WelnelorCalendar), null, BindingMode.OneWay);
        public DateTime? MinimumDate
        {
            get { return (DateTime?)GetValue(MinimumDateProperty); }
            set
            {
                if (MinimumDate == value) return;
                SetValue(MinimumDateProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Checked against the date one week ahead of _currentWeekDateTime, so the right arrow
        /// stops once another week would pass this date.
        /// </summary>
        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(nameof(MaximumDate), typeof(DateTime?), typeof(WelnelorCalendar), null, BindingMode.OneWay);
        public DateTime? MaximumDate
        {
            get { return (DateTime?)GetValue(MaximumDateProperty); }
            set
            {
                if (MaximumDate == value) return;
                SetValue(MaximumDateProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// TwoWay by default, so a date set by a tap is written back to a bound source. Each change
        /// rebuilds the grid through OnSelectedDateChanged.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(WelnelorCalendar), null, BindingMode.TwoWay, propertyChanged: OnSelectedDateChanged);
        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set
            {
                if (SelectedDate == value) return;
                SetValue(SelectedDateProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Week mode takes its title from the month of the stored week date, not from the Sunday
        /// that starts the row. A stored date of Saturday 1 June 2024 shows June 2024, while the
        /// row starts on 26 May. Month names follow the current culture.
        /// </summary>
        public void SetTitleLabelText()
        {
            if (IsWeeklyCalendar)
            {
                _titleLabel.Text = _currentWeekDateTime.ToString("MMMM, yyyy");
                return;
            }

            // _currentMonth stays within 1 to 12 because both arrows wrap it, so building the
            // first of that month is always a valid date.
            _titleLabel.Text = new DateTime(_currentYear, _currentMonth, 1).ToString("MMMM, yyyy");
        }

        public static void OnSelectedDateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is WelnelorCalendar calendar)
            {
                if (newValue is DateTime parsedDate)
                {
                    // DateTime.MinValue is treated as no selection and leaves the view as it is.
                    if (parsedDate == DateTime.MinValue) return;
                    // In week mode only _currentWeekDateTime moves, and _currentYear and
                    // _currentMonth keep their old values because UpdateCalendar ignores them in
                    // that mode. Switching back to month mode therefore shows the last stored
                    // month.
                    if (calendar.IsWeeklyCalendar)
                    {
                        calendar._currentWeekDateTime = parsedDate;
                    }
                    else
                    {
                        // Picking a date in a neighbouring month, such as a leading cell from the
                        // previous month, moves the view to that month.
                        calendar._currentYear = parsedDate.Year;
                        calendar._currentMonth = parsedDate.Month;
                    }
                    calendar.UpdateCalendar(calendar._currentYear, calendar._currentMonth);
                    calendar.SetTitleLabelText();
                    if (calendar.SpecialDays != null)
                    {
                        foreach (var calendarSpecialDay in calendar.SpecialDays)
                        {
                            calendar.AddSpecialDay(calendarSpecialDay);
                        }
                    }
                }
                else
                {
                    // A null selection rebuilds the current period in place, without retitling or
                    // recolouring the arrows.
                    calendar.UpdateCalendar(calendar._currentYear, calendar._currentMonth);
                    if (calendar.SpecialDays != null)
                    {
                        foreach (var calendarSpecialDay in calendar.SpecialDays)
                        {
                            calendar.AddSpecialDay(calendarSpecialDay);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// _currentYear and _currentMonth drive month mode, and _currentWeekDateTime drives week
        /// mode. All three start at the current local date and change through the arrows and
        /// OnSelectedDateChanged.
        /// </summary>
        private int _currentYear;
        private int _currentMonth;
        /// <summary>
        /// Assigned once in GenerateCalendar. Later rebuilds clear and refill its children rather
        /// than replace the grid.
        /// </summary>
        private Grid _calendarGrid;
        private StackLayout _mainStack;
        private readonly Label _titleLabel;
        private DateTime _currentWeekDateTime;
        private Image _leftButtonImage;
        private Image _rightButtonImage;

        public WelnelorCalendar()
        {
            _currentYear = DateTime.Now.Year;
            _currentMonth = DateTime.Now.Month;
            _currentWeekDateTime = DateTime.Now;

            _leftButtonImage = new Image
            {
                BackgroundColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
            };
            // The arrows are font glyphs. UpdateNavigationButtons swaps in a whole new
            // FontImageSource in a second colour instead of editing this one.
            _leftButtonImage.Source = new FontImageSource { Glyph = "‹", FontFamily = "Regular", Size = 16, Color = Color.FromArgb("#475569") };

            var leftButton = new Button()
            {
                BackgroundColor = Colors.Transparent,
            };
            // In week mode, a click does nothing when one week back would land before MinimumDate.
            // With MinimumDate on 10 March and a stored date of 15 March, 8 March is earlier, so
            // nothing moves. Month mode wraps January back to December of the previous year and
            // has no lower bound.
            leftButton.Clicked += (sender, args) =>
            {
                if (IsWeeklyCalendar)
                {
                    if (MinimumDate != null)
                    {
                        var newDate = _currentWeekDateTime.AddDays(-7);
                        if (newDate.Date < MinimumDate.Value.Date)
                        {
                            return;
                        }
                    }
                    _currentWeekDateTime = _currentWeekDateTime.AddDays(-7);
                }
                else
                {
                    if (_currentMonth == 1)
                    {
                        _currentMonth = 12;
                        _currentYear--;
                    }
                    else
                    {
                        _currentMonth--;
                    }
                }
                UpdateCalendar(_currentYear, _currentMonth);
                SetTitleLabelText();
                if (SpecialDays != null)
                {
                    foreach (var calendarSpecialDay in SpecialDays)
                    {
                        AddSpecialDay(calendarSpecialDay);
                    }
                }
                UpdateNavigationButtons();
            };
            // The transparent Button is added after the image, so it sits on top and takes the
            // clicks while the image shows the glyph.
            var leftButtonElement = new Grid();
            leftButtonElement.Add(_leftButtonImage);
            leftButtonElement.Add(leftButton);

            _titleLabel = new Label
            {
                FontFamily = "Inter-500",
                FontSize = 14,
                TextColor = Color.FromArgb("#475568"),
                Text = DateTime.Now.ToString("MMMM, yyyy"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            _rightButtonImage = new Image
            {
                BackgroundColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
            };
            _rightButtonImage.Source = new FontImageSource { Glyph = "›", FontFamily = "Regular", Size = 16, Color = Color.FromArgb("#475569") };

            var rightButton = new Button()
            {
                BackgroundColor = Colors.Transparent,
            };
            // Mirrors the left arrow. Week mode checks the date seven days ahead against
            // MaximumDate, and month mode wraps December to January of the next year.
            rightButton.Clicked += (sender, args) =>
            {
                if (IsWeeklyCalendar)
                {
                    if (MaximumDate != null)
                    {
                        var newDate = _currentWeekDateTime.AddDays(7);
                        if (newDate.Date > MaximumDate.Value.Date)
                        {
                            return;
                        }
                    }
                    _currentWeekDateTime = _currentWeekDateTime.AddDays(7);
                }
                else
                {
                    if (_currentMonth == 12)
                    {
                        _currentMonth = 1;
                        _currentYear++;
                    }
                    else
                    {
                        _currentMonth++;
                    }
                }
                UpdateCalendar(_currentYear, _currentMonth);
                SetTitleLabelText();
                if (SpecialDays != null)
                {
                    foreach (var calendarSpecialDay in SpecialDays)
                    {
                        AddSpecialDay(calendarSpecialDay);
                    }
                }
                UpdateNavigationButtons();
            };
            var rightButtonElement = new Grid();
            rightButtonElement.Add(_rightButtonImage);
            rightButtonElement.Add(rightButton);

            var headerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                    {
                        leftButtonElement,
                        _titleLabel,
                        rightButtonElement
                    }
            };

            // GenerateCalendar runs here, before IsWeeklyCalendar can be set, so it takes its
            // month branch. Every later redraw goes through UpdateCalendar on this same grid.
            _mainStack = new StackLayout
            {
                Children =
                    {
                        headerStack,
                        GenerateCalendar(_currentYear,_currentMonth)
                    }
            };

            Content = _mainStack;
        }

        /// <summary>
        /// Recolours the arrows only in week mode, and only for bounds that are set. In month mode,
        /// or with no bound, an arrow keeps its last colour. It repeats the seven-day test of the
        /// click handlers, so an arrow shows the second colour exactly when its click would be
        /// refused.
        /// </summary>
        private void UpdateNavigationButtons()
        {
            if (IsWeeklyCalendar)
            {
                if (MinimumDate != null)
                {
                    var newDate = _currentWeekDateTime.AddDays(-7);
                    if (newDate.Date < MinimumDate.Value.Date)
                    {
                        _leftButtonImage.Source = new FontImageSource { Glyph = "‹", FontFamily = "Regular", Size = 16, Color = Color.FromArgb("#CBD5E1") };
                    }
                    else
                    {
                        _leftButtonImage.Source = new FontImageSource { Glyph = "‹", FontFamily = "Regular", Size = 16, Color = Color.FromArgb("#475569") };
                    }
                }
                if (MaximumDate != null)
                {
                    var newDate = _currentWeekDateTime.AddDays(7);
                    if (newDate.Date > MaximumDate.Value.Date)
                    {
                        _rightButtonImage.Source = new FontImageSource { Glyph = "›", FontFamily = "Regular", Size = 16, Color = Color.FromArgb("#CBD5E1") };
                        return;
                    }
                    _rightButtonImage.Source = new FontImageSource { Glyph = "›", FontFamily = "Regular", Size = 16, Color = Color.FromArgb("#475569") };
                }
            }
        }

        /// <summary>
        /// When the date differs from the current selection, setting SelectedDate rebuilds the
        /// grid, so the sender cell is already gone when the command runs. Only its CalendarDate is
        /// used after that.
        /// </summary>
        private void OnTapped(object? sender, TappedEventArgs e)
        {
            if (sender is CalendarDayView calendarDayView)
            {
                SelectedDate = calendarDayView.CalendarDate;
                DayTappedCommand?.Execute(calendarDayView.CalendarDate);
            }
        }

        /// <summary>
        /// Dates not shown in the current grid are ignored. They take effect only when a later
        /// rebuild brings their cell into view and the caller reapplies SpecialDays.
        /// </summary>
        private void AddSpecialDay(CalendarSpecialDay calendarSpecialDay)
        {
            var calendarDayView = GetCalendarDayView(calendarSpecialDay.EventDate);

            if (calendarDayView == null)
            {
                return;
            }

            calendarDayView.ApplySpecialDay(calendarSpecialDay);
        }

        private void RemoveSpecialDay(CalendarSpecialDay calendarSpecialDay)
        {
            var calendarDayView = GetCalendarDayView(calendarSpecialDay.EventDate);

            if (calendarDayView == null)
            {
                return;
            }

            calendarDayView.RemoveSpecialDay();
        }

        /// <summary>
        /// A linear scan that compares calendar dates only, so any time of day on EventDate
        /// matches. The type check skips header labels, and the first matching cell wins.
        /// </summary>
        private CalendarDayView? GetCalendarDayView(DateTime dateTime)
        {
            foreach (var gridChild in _calendarGrid.Children)
            {
                if (gridChild is CalendarDayView view)
                {
                    if (view.CalendarDate.Date.Equals(dateTime.Date))
                    {
                        return view;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Clears every child, marks included, then refills header row 0 and the day rows starting
        /// from the Sunday on or before the anchor date. For March 2024 the 1st is a Friday,
        /// DayOfWeek 5, so startDay is 25 February and six rows hold 42 days up to 6 April. In week
        /// mode the anchor is _currentWeekDateTime, one day row follows, and year and month go
        /// unused.
        /// </summary>
        private void UpdateCalendar(int year, int month)
        {
            _calendarGrid.Children.Clear();

            var daysOfWeek = new[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
            var firstDayOfMonth = DateTime.MinValue;
            var startDay = DateTime.MinValue;

            if (IsWeeklyCalendar)
            {
                firstDayOfMonth = _currentWeekDateTime;
                var dayOfWeek = (int)firstDayOfMonth.DayOfWeek;
                startDay = firstDayOfMonth.AddDays(-dayOfWeek);
            }
            else
            {
                firstDayOfMonth = new DateTime(year, month, 1);
                var dayOfWeek = (int)firstDayOfMonth.DayOfWeek;
                startDay = firstDayOfMonth.AddDays(-dayOfWeek);
            }

            var totalRows = IsWeeklyCalendar ? 2 : 7;

            for (int row = 0; row < totalRows; row++)
            {
                for (int col = 0; col < 7; col++)
                {
                    if (row == 0)
                    {
                        var label = new Label
                        {
                            Text = daysOfWeek[col],
                            TextColor = col switch
                            {
                                0 or 6 => Color.FromArgb("#EF4444"),
                                _ => Colors.Black
                            },
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            FontFamily = "Inter-500",
                            FontSize = 12
                        };
                        _calendarGrid.Add(label, col, row);
                    }
                    else
                    {
                        // Each rebuild makes new cells and new tap recognizers. The old ones leave
                        // with the cleared children.
                        var calendarDayView = new CalendarDayView(ShouldHighlightSelectedDay, startDay, SelectedDate);
                        var tapGestureRecognizer = new TapGestureRecognizer();
                        tapGestureRecognizer.Tapped += OnTapped;
                        calendarDayView.GestureRecognizers.Add(tapGestureRecognizer);
                        _calendarGrid.Add(calendarDayView, col, row);

                        // startDay advances once per day cell, so dates fill left to right and
                        // then top to bottom.
                        startDay = startDay.AddDays(1);
                    }
                }
            }
        }

        /// <summary>
        /// Creates _calendarGrid and fills it the same way UpdateCalendar does, then wraps it in a
        /// rounded Border. Only the constructor calls it. Its week branch anchors on DateTime.Now
        /// rather than _currentWeekDateTime.
        /// </summary>
        private View GenerateCalendar(int year, int month)
        {
            if (IsWeeklyCalendar)
            {
                _calendarGrid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                    },
                    Margin = 8,
                };
            }
            else
            {
                _calendarGrid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                    },
                    Margin = 8,
                };
            }

            var daysOfWeek = new[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
            var firstDayOfMonth = DateTime.MinValue;
            var startDay = DateTime.MinValue;

            if (IsWeeklyCalendar)
            {
                firstDayOfMonth = DateTime.Now;
                var dayOfWeek = (int)firstDayOfMonth.DayOfWeek;
                startDay = firstDayOfMonth.AddDays(-dayOfWeek);
            }
            else
            {
                firstDayOfMonth = new DateTime(year, month, 1);
                var dayOfWeek = (int)firstDayOfMonth.DayOfWeek;
                startDay = firstDayOfMonth.AddDays(-dayOfWeek);
            }

            var totalRows = IsWeeklyCalendar ? 2 : 7;

            for (int row = 0; row < totalRows; row++)
            {
                for (int col = 0; col < 7; col++)
                {
                    if (row == 0)
                    {
                        var label = new Label
                        {
                            Text = daysOfWeek[col],
                            TextColor = Colors.Black,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            FontFamily = "Inter-500",
                            FontSize = 12
                        };
                        _calendarGrid.Add(label, col, row);
                    }
                    else
                    {
                        var calendarDayView = new CalendarDayView(ShouldHighlightSelectedDay, startDay, SelectedDate);
                        var tapGestureRecognizer = new TapGestureRecognizer();
                        tapGestureRecognizer.Tapped += OnTapped;
                        calendarDayView.GestureRecognizers.Add(tapGestureRecognizer);
                        _calendarGrid.Add(calendarDayView, col, row);

                        startDay = startDay.AddDays(1);
                    }
                }
            }

            return new Border
            {
                BackgroundColor = Color.FromArgb("#F8FAFC"),
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    CornerRadius = new Microsoft.Maui.CornerRadius(8),
                },
                Content = _calendarGrid,
            };
        }
    }
}
