using System;
using System.Globalization;
using AppFramework.Pages.Base;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class ContactDataFormPage : ContentPageBase
{
    public ContactDataFormPage()
    {
        InitializeComponent();
        
        contactNumber.Formatting = new AppFramework.Core.Models.Controls.FormattingModel()
        {
            TextColorFormatting = new()
            {
            }
        }; 
        
        // Set after InitializeComponent so the XAML bindings resolve against Pager.
        BindingContext = Pager;
    }
}

public class PriorityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Zero means no priority chosen, so it shows "Select"; any other number shows as its own
        // text.
        var priority = (int)value == 0 ? "Select" : value.ToString();
        return priority;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null or non-numeric string, including "Select", fails to parse and yields 0, which
        // maps back to the unset priority.
        int.TryParse((string)value, out var convertedValue);
        return convertedValue;
    }
}
