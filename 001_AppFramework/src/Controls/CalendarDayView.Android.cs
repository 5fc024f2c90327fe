/*
 * Draws one day cell: a day number centred over a round background that stays hidden until a
 * special day gives it a colour, plus an optional small dot for each special day applied. The
 * owning calendar builds new cells on every redraw, then calls ApplySpecialDay and
 * RemoveSpecialDay on them.
 */
using AppFramework.Core.Models.Controls;
using Microsoft.Maui.Controls.Shapes;

namespace AppFramework.Controls;

public class CalendarDayView : Grid
{
    private readonly Label _dayLabel;
    private readonly BoxView _calendarDayBackground;
    private readonly bool _highlightedDayMode;

    private DateTime? _selectedDate;

    public CalendarDayView(bool shouldHighlightSelectedDay, DateTime calendarDate, DateTime? selectedDate)
    {
        CalendarDate = calendarDate;

        _selectedDate = selectedDate;
        _highlightedDayMode = shouldHighlightSelectedDay;

        _dayLabel = new Label
        {
            Text = CalendarDate.Day.ToString(),
            FontSize = 13,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            TextColor = Colors.Black,
        };
        _calendarDayBackground = new BoxView
        {
            Color = Color.FromArgb("#20c454"),
            HeightRequest = 28,
            WidthRequest = 28,
            CornerRadius = 14,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        // The background is added before the label, so the number is drawn on top of the circle.
        Add(_calendarDayBackground);
        Add(_dayLabel);

        UpdateSelectedAppearance();
    }

    /// <summary>
    /// The label text is read from CalendarDate only in the constructor. Setting CalendarDate later
    /// changes how the calendar finds this cell, not the number shown.
    /// </summary>
    public DateTime CalendarDate { get; set; }

    public void UpdateSelectedAppearance()
    {
        _dayLabel.TextColor = Colors.Black;
        _dayLabel.FontAttributes = FontAttributes.None;
        _calendarDayBackground.Opacity = 0f;
    }

    /// <summary>
    /// Each call with a DotColor adds another dot, so applying twice leaves two dots. A second
    /// BackgroundColor simply replaces the first.
    /// </summary>
    public void ApplySpecialDay(CalendarSpecialDay calendarSpecialDay)
    {
        if (calendarSpecialDay.BackgroundColor != null)
        {
            _calendarDayBackground.Color = calendarSpecialDay.BackgroundColor;
            _calendarDayBackground.Opacity = 1f;
        }

        if (calendarSpecialDay.DotColor != null)
        {
            var circle = new Ellipse
            {
                Fill = calendarSpecialDay.DotColor,
                WidthRequest = 4,
                HeightRequest = 4,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 5)
            };

            Add(circle);
        }
    }

    public void RemoveSpecialDay()
    {
        _calendarDayBackground.Color = Color.FromArgb("#20c454");
        _calendarDayBackground.Opacity = 0f;

        // The loop stops after the first Ellipse it finds, so each call removes one dot. It breaks
        // right after the removal, so the shifted indexes are never read.
        for (var index = 0; index < Children.Count; index++)
        {
            var child = Children[index];
            if (child is Ellipse)
            {
                Children.Remove(child);
                break;
            }
        }
    }
}
