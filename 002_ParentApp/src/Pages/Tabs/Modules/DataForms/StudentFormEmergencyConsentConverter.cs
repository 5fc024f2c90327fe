using System.Globalization;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

/// <summary>
/// The student's EmergencyConsentGivenToSchool text to the switch and back: only "Given" is on
/// (the same test the page model's save makes).
/// </summary>
public class StudentFormEmergencyConsentConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return "Given".Equals(value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is true ? "Given" : "Not Given";
    }
}
