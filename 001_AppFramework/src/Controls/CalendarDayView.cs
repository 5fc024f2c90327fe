/*
 * Renders one calendar day cell as a day-number label above a vertical stack of colour chips,
 * inside a rounded border within a fixed-height grid. The constructor builds these visuals, and
 * ChooseColour then picks text and background colours from selection, weekend, today and past
 * status. ApplySpecialDay later overrides those colours, may replace the label text and appends
 * chips. RemoveSpecialDay restores the default colours and the day number. The selected date and
 * the highlight flag are fixed at construction and used by both colour paths.
 */
using AppFramework.Core.Models.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Ellipse = Microsoft.Maui.Controls.Shapes.Ellipse;
using Shape = Microsoft.Maui.Controls.Shapes.Shape;

namespace AppFramework.Controls;

public class CalendarDayView : ContentView
{

	private static readonly Color _defaultBackgroundColor = Colors.Transparent;
	private static readonly Color _highlightBackgroundColor = new(37, 99, 235);
	private static readonly Color _todayBackgroundColor = new(226, 232, 240);
	private static readonly Color _defaultTextColor = new(71, 85, 104);
	private static readonly Color _highlightTextColor = new(255, 255, 255);
	private static readonly Color _weekendTextColor = new(239, 68, 68);
	private static readonly Color _todayTextColor = new(37, 99, 235);
	private static readonly Color _pastTextColor = new(148, 163, 183);

	private readonly DateTime? _selectedDate;
	private readonly Border _border;
	private readonly Label _label;
	private readonly StackLayout _chipStack;
	private readonly bool _shouldHighlightSelectedDay;
	private DateTime _calendarDate;
	public DateTime CalendarDate
	{
		get => _calendarDate;
		private set
		{
			// Skips the change notification for an unchanged value; the constructor's first
			// assignment still notifies unless the date equals default(DateTime).
			if (_calendarDate.Equals(value))
				return;
			_calendarDate = value;
			OnPropertyChanged();
		}
	}
	public CalendarDayView(bool shouldHighlightSelectedDay, DateTime date, DateTime? selectedDate)
	{
		_selectedDate = selectedDate;
		_shouldHighlightSelectedDay = shouldHighlightSelectedDay;
		CalendarDate = date;

		// Create label for the day number
		_label = new Label
		{
			Text = CalendarDate.Day.ToString(),
			VerticalOptions = LayoutOptions.Center,
			HorizontalOptions = LayoutOptions.Center,
			TextColor = _defaultTextColor,
			FontSize = 12,
			FontFamily = "Inter-600",
			Margin = new Thickness(0, 4, 0, 0)
		};

		var grid = new Grid
		{
			Children = { _label }
		};

		// StackLayout for chips (vertical layout)
		_chipStack = new StackLayout
		{
			Orientation = StackOrientation.Vertical,
			VerticalOptions = LayoutOptions.End,
			HorizontalOptions = LayoutOptions.Center,
			Margin = new Thickness(0, 0, 0, 4)
		};
		grid.Children.Add(_chipStack);

		// Create rounded rectangle border
		_border = new Border
		{
			StrokeShape = new RoundRectangle
			{
				CornerRadius = new CornerRadius(8)
			},
			BackgroundColor = _defaultBackgroundColor,
			Content = grid
		};
		// Runs only after _label and _border exist, because its results are written to both.
		ChooseColour(_shouldHighlightSelectedDay, out var textColor, out var backgroundColor);
		_label.TextColor = textColor;
		_border.BackgroundColor = backgroundColor;
		// Create grid with fixed height
		var mainGrid = new Grid
		{
			Children = { _border },
			HeightRequest = 45
		};

		Content = mainGrid;
	}

	/// <summary>
	/// Tests cases in priority order and stops at the first match: selected and highlighted, then
	/// weekend, then today, then past or future. For example, a Saturday that is also today gets
	/// the red weekend text and a transparent background, not the today styling.
	/// </summary>
	public void ChooseColour(bool shouldHighlightSelectedDay, out Color textColor, out  Color backgroundColor)
	{
		if ((_selectedDate.HasValue && _selectedDate.Value.Date == CalendarDate.Date) && shouldHighlightSelectedDay)
		{
			textColor = _highlightTextColor;
			backgroundColor = _highlightBackgroundColor;
			return;
		}
		if (CalendarDate.DayOfWeek == DayOfWeek.Saturday || CalendarDate.DayOfWeek == DayOfWeek.Sunday)
		{
			textColor = _weekendTextColor;
			backgroundColor = _defaultBackgroundColor;
			return;
		}
		if (CalendarDate.Date == DateTime.Now.Date)
		{
			textColor = _todayTextColor;
			backgroundColor = _todayBackgroundColor;
			return;
		}
		// Today was handled above, so this comparison with midnight today splits past days from
		// future ones.
		textColor = CalendarDate < DateTime.Now.Date ? _pastTextColor : _defaultTextColor;
		backgroundColor = _defaultBackgroundColor;
	}

	public void ApplySpecialDay(CalendarSpecialDay specialDay)
	{
		// Handle highlight takes precedence over special day styling
		var isHighlighted = _selectedDate.HasValue && _selectedDate.Value.Date == specialDay.EventDate.Date;

		// A matching selection with highlighting on keeps the highlight colours; otherwise the
		// special day's colours replace what ChooseColour set.
		_border.BackgroundColor = isHighlighted && _shouldHighlightSelectedDay ? _highlightBackgroundColor : specialDay.BackgroundColor;
		_label.TextColor = isHighlighted && _shouldHighlightSelectedDay ? _highlightTextColor : specialDay.TextColor;

		// Set day text if provided
		if (!string.IsNullOrEmpty(specialDay.Text))
			_label.Text = specialDay.Text;

		// Add chip(s) if provided
		if (specialDay.ChipColors != null)
		{
			// Chips are appended to those already in the stack, so each call adds its colours
			// again.
			foreach (var chipColor in specialDay.ChipColors)
			{
				_chipStack.Children.Add(new CalendarDayChipView(chipColor));
			}
		}
	}

	/// <summary>
	/// Sets plain defaults without calling ChooseColour, so weekend, today, past and selection
	/// colours are not restored, and earlier chips remain.
	/// </summary>
	public void RemoveSpecialDay()
	{
		// Reset to default colors
		_border.BackgroundColor = _defaultBackgroundColor;
		_label.TextColor = _defaultTextColor;
		_label.Text = CalendarDate.Day.ToString();
	}
}
