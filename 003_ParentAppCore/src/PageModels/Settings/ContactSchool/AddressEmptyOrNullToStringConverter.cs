/*
 * Converts a bound address value for display, showing a fixed message when the value is missing or
 * empty and otherwise passing the string through unchanged.
 */
using System;
using Microsoft.Maui.Controls;
using System.Globalization;

namespace ParentApp.Core.PageModels.Settings.ContactSchool
{
    public class AddressEmptyOrNullToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The "as" cast yields null for any non-string value, so non-string input also gets
            // the fallback message.
            var str = value as string;
            try
            {
                if (string.IsNullOrEmpty(str))
                {
                    return "School address not found...";
                }

                return str;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return str;
            }
        }

        /// <summary>
        /// Only the one-way conversion from source to view is implemented.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new NotSupportedException();
        }
    }
}
