using Microsoft.Maui.Graphics;

namespace AppFramework.Core.Models.Controls;

/// <summary>
/// A date mark for the calendar. Matching uses only the date part of EventDate, and each colour is
/// optional, so a null value leaves that mark off.
/// </summary>
public class CalendarSpecialDay
{
    public CalendarSpecialDay()
    {
    }

    public DateTime EventDate { get; set; }

    public string? Remark { get; set; }

    public Color? DotColor { get; set; }

    public Color? BackgroundColor { get; set; }

    /// <summary>
    /// Shown in place of the day number when set.
    /// </summary>
    public string? Text { get; set; }

    public Color? TextColor { get; set; }

    /// <summary>
    /// One chip under the day for each colour.
    /// </summary>
    public IEnumerable<Color>? ChipColors { get; set; }

    public CalendarSpecialDay(DateTime eventDate, string? remark, Color? dotColor, Color? backgroundColor)
    {
        EventDate = eventDate;
        Remark = remark;
        DotColor = dotColor;
        BackgroundColor = backgroundColor;
    }
}
