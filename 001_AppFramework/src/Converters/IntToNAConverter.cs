/*
 * Shows "N/A" for a zero integer and the value's own text for any other; converting back always
 * throws.
 */
using System.Globalization;

namespace AppFramework.Converters;

public class IntToNAConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Expects a boxed int.
        var intValue = (int)value;
        return intValue == 0 ? "N/A" : value.ToString();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
