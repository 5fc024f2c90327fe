/*
 * Maps a decimal balance to a chip style from the application resources: positive, negative, or
 * neutral for exactly zero; any exception is written to the console and yields the neutral style.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace ParentApp.Pages.Tabs.Modules.OutstandingPayments;

public class BalanceAmountToStyleConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            // This unboxing cast succeeds only for a boxed decimal, so a boxed int or null throws
            // and ends in the neutral fallback.
            var balance = (decimal)value;
        
            if (balance > 0m)
            {
                return Application.Current.Resources["ChipStylePositive"] as Style;
            }

            if (balance < 0m)
            {
                return Application.Current.Resources["ChipStyleNegative"] as Style;
            }

            return Application.Current.Resources["ChipStyleNeutral"] as Style;
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            return Application.Current.Resources["ChipStyleNeutral"] as Style;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => new NotSupportedException();
}
