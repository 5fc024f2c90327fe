using System.Globalization;

namespace AppFramework.Converters;

public class NullOrEmptyToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only a boxed true parameter inverts the result; null or false keeps the normal sense.
        var isInverse = (bool?)parameter == true;
        // Despite the name, this is true when a value is present; strings additionally require
        // non-empty content.
        var isNull = value != null;
        if (value is string stringValue)
        {
            isNull = !string.IsNullOrEmpty(stringValue);
        }

        return isInverse
            ? !isNull
            : isNull;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
