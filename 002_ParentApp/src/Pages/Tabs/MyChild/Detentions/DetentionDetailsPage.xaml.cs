/*
 * Shows a detention's details bound to the page model passed to the constructor, and supplies a
 * binding converter that turns an attendance answer string into a chip style from the
 * application's resource dictionary.
 */
#region

using System;
using System.Globalization;
using AppFramework.Pages.Base;
using Microsoft.Maui.Controls;
using ParentApp.Core.PageModels.Tabs.MyChild.Detentions;

#endregion

namespace ParentApp.Pages.Tabs.MyChild.Detentions;

public partial class DetentionDetailsPage : ContentPageBase
{
#pragma warning disable CS0618
    public DetentionDetailsPage(DetentionDetailsPageModel pageModel)
    {
        InitializeComponent();
        // The binding context is assigned after the XAML tree is built, so its bindings pick up
        // the page model.
        BindingContext = pageModel;
    }
#pragma warning restore CS0618
}

public class AttendanceStateToStyleConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            // A null value casts cleanly and falls to the blue default, while a non-string value
            // throws InvalidCastException, which the catch turns into the gray style.
            switch ((string)value)
            {
                case "Yes":
                    return Application.Current.Resources["ChipStyleGreen"] as Style;

                case "No":
                    return Application.Current.Resources["ChipStyleRed"] as Style;

                case "Cancelled":
                    return Application.Current.Resources["ChipStyleYellow"] as Style;

                // Any text other than the three exact, case-sensitive answers, such as "yes", gets
                // blue.
                default:
                    return Application.Current.Resources["ChipStyleBlue"] as Style;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            return Application.Current.Resources["ChipStyleGray"] as Style;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return new NotSupportedException();
    }
}
