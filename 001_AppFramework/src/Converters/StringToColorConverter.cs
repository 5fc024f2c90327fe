/*
 * Turns a color string from a binding into a MAUI Color through Color.FromArgb; converting back
 * throws.
 */
using System.Globalization;

namespace AppFramework.Converters;

public class StringToColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Value must be a string.
        return Color.FromArgb((string)value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
