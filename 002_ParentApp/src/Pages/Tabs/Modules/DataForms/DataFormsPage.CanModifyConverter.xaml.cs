/*
 * Combines two bound booleans into one flag for a multi-binding, and the converter parameter
 * chooses between two formulas that are exact opposites.
 */
using AppFramework.Pages.Base;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class DataFormsPage : ContentPageBase
{
}

public class ContactInfoCanModifyConverter : IMultiValueConverter
{
    public object Convert(object?[] values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
    {
        if (parameter != null && values[0] != null && values[1] != null)
        {
            if (parameter.Equals("Modify"))
            {
                // True unless the first value is true and the second is false; for example, false
                // and false gives true.
                return !(bool)values[0]! || (bool)values[1]!;
            }

            // Any parameter other than Modify gets the exact negation of the Modify result.
            return (bool)values[0]! && !(bool)values[1]!;
        }

        // A null parameter or null value gives false for either parameter.
        return false;
    }

    public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
