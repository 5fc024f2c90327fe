/*
 * Binds a contact data form page to its page model, and converts integer priorities to picker text
 * and back, with 0 shown as the placeholder "Select".
 */
using AppFramework.Pages.Base;
using System.Globalization;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class ContactDataFormPage : ContentPageBase
{
    public ContactDataFormPage(ContactDataFormPageModel pageModel)
    {
        InitializeComponent();
        this.BindingContext = pageModel;
    }
}

public class PriorityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The value must be a boxed int or the cast throws; 3 gives "3".
        var priority = (int)value == 0 ? "Select" : value.ToString();
        return priority;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A failed parse leaves 0, so "Select" converts back to priority 0.
        int.TryParse((string)value, out var convertedValue);
        return convertedValue;
    }
}
