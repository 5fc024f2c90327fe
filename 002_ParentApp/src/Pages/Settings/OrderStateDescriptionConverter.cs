/*
 * Maps an order state's text to a chip ColorPalette colour for one-way binding: Paid is Success,
 * Outstanding and Refunded are Warning, Cancelled and Failed are Danger.
 */
using AppFramework.Controls.Chip;
using System.Globalization;

namespace ParentApp.Pages.Settings;

public class OrderStateDescriptionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Matching is exact and case-sensitive, so null or unlisted text falls back to Inherit,
        // while a non-string value throws on the cast.
        return (string)value switch
        {
            "Unknown" => ColorPalette.Inherit,
            "Paid" => ColorPalette.Success,
            "Outstanding" => ColorPalette.Warning,
            "Cancelled" => ColorPalette.Danger,
            "Refunded" => ColorPalette.Warning,
            "Failed" => ColorPalette.Danger,
            _ => ColorPalette.Inherit,
        };
    }

    /// <summary>
    /// Converting a colour back to a state is not supported.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new System.NotSupportedException();
}
