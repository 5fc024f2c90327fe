// Stand-in for CommunityToolkit.Maui.Converters (ByteArrayToImageSourceConverter), which is not
// served here.
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

public class ByteArrayToImageSourceConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
    {
        null => null,
        byte[] bytes => ImageSource.FromStream(() => new MemoryStream(bytes)),
        _ => throw new ArgumentException("Value must be a byte[].", nameof(value))
    };

    /// <summary>
    /// This always throws here; the toolkit's turns a StreamImageSource back into bytes.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
