/*
 * Formats a whole number of seconds as minutes and seconds for display; converting back always
 * throws.
 */
using System;

namespace ParentApp.Converters
{
    public class SecondsToTimeConverter : Microsoft.Maui.Controls.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int seconds = (int)value;

            DateTime time = DateTime.MinValue;
            time = time.AddSeconds(seconds);

            // Adding to MinValue yields a time of day, so 125 gives 02:05, and hours are dropped,
            // so 3725 also gives 02:05.
            return time.ToString("mm:ss");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception();
        }
    }
}
