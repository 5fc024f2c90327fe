using System.Globalization;

namespace AppFramework.Converters;

public class NullOrEmptyToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A true parameter, boxed or given as a string in markup, inverts the result; anything else keeps the normal sense.
        var isInverse = parameter is bool boolParameter
            ? boolParameter
            : parameter is string textParameter && bool.TryParse(textParameter, out var parsedParameter) && parsedParameter;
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
