/*
 * Shows "N/A" when the bound value is null, an empty string or not a string at all, and the string
 * itself otherwise; converting back throws.
 */
using System.Globalization;

namespace AppFramework.Converters;

public class StringToNAConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var stringValue = value as string;
        return string.IsNullOrEmpty(stringValue)
            ? "N/A"
            : stringValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
