// Stand-in for CommunityToolkit.Maui.Converters (IsNullConverter, IsNotNullConverter,
// IsStringNotNullOrEmptyConverter, IsListNullOrEmptyConverter, IsListNotNullOrEmptyConverter),
// which is not served here. One-way, as the toolkit's.
using System.Collections;
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

public class IsNullConverter : IValueConverter
{
    /// <summary>
    /// Every converter in this file ignores targetType here; the toolkit's converters check that
    /// targetType can take a bool and throw ArgumentException if it cannot.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

public class IsNotNullConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is not null;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

public class IsStringNotNullOrEmptyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
    {
        null => false,
        string text => !string.IsNullOrEmpty(text),
        _ => throw new ArgumentException("Value must be a string.", nameof(value))
    };

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

public class IsListNullOrEmptyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
    {
        null => true,
        IEnumerable list => !list.GetEnumerator().MoveNext(),
        _ => throw new ArgumentException("Value must be an IEnumerable.", nameof(value))
    };

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

public class IsListNotNullOrEmptyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        !(bool)new IsListNullOrEmptyConverter().Convert(value, targetType, parameter, culture);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
