// Stand-in for CommunityToolkit.Maui.Converters (InvertedBoolConverter, IntToBoolConverter), which
// is not served here. As the toolkit's, a value of the wrong type is an ArgumentException.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

public class InvertedBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is bool boolValue ? !boolValue : throw new ArgumentException("Value must be a bool.", nameof(value));

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        Convert(value, targetType, parameter, culture);
}

public class IntToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is int intValue ? intValue != 0 : throw new ArgumentException("Value must be an int.", nameof(value));

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is bool boolValue ? (boolValue ? 1 : 0) : throw new ArgumentException("Value must be a bool.", nameof(value));
}
