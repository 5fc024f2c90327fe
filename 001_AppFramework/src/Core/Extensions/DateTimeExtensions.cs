namespace AppFramework.Core.Extensions;

public static class DateTimeExtensions
{
    /// <summary>
    /// The date (time of day kept) of the last startOfWeek on or before date.
    /// </summary>
    public static DateTime StartOfWeek(this DateTime date, DayOfWeek startOfWeek)
    {
        var difference = (7 + (date.DayOfWeek - startOfWeek)) % 7;
        return date.AddDays(-difference);
    }
}
