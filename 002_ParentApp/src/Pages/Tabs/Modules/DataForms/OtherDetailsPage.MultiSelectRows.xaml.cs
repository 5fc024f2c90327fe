/*
 * Builds the list cell for multi-select user-defined fields and converts dates between
 * "yyyy-MM-dd" text and DateTime for binding. The cell's input takes its title, choices,
 * selection, editability and required flag from the bound UserDefinedFieldDTO. The converter turns
 * stored text into a DateTime and back, giving null or an empty string when a value can't be
 * converted.
 */
using System.Globalization;
using AppFramework.Controls.WelnelorInput;
using AppFramework.Pages.Base;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Pages.Tabs.Modules.DataForms
{
    public partial class OtherDetailsPage : ContentPageBase
    {
        private static ViewCell CreateListMultipleFieldCell()
        {
            var input = new WelnelorListMultipleInput
            {
                Margin = new Thickness(0, 0, 0, 8)
            };
            input.SetBinding(WelnelorInputBase.TitleProperty, nameof(UserDefinedFieldDTO.Title));
            input.SetBinding(WelnelorListMultipleInput.ItemsProperty, nameof(UserDefinedFieldDTO.LookupData));
            // These bindings name only a path, so each cell reads the field object set as its
            // binding context.
            input.SetBinding(WelnelorListMultipleInput.SelectedItemsProperty, nameof(UserDefinedFieldDTO.SelectedItems));
            input.SetBinding(WelnelorInputBase.IsEditableProperty, nameof(UserDefinedFieldDTO.Editable));
            input.SetBinding(WelnelorInputBase.IsRequiredProperty, nameof(UserDefinedFieldDTO.Required));
            return new ViewCell { View = input };
        }
    }

    public class UDFDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A non-string value makes this cast throw, which the catch turns into null, and
                // null or empty text also gives null.
                if (string.IsNullOrEmpty((string)value))
                {
                    return null;
                }
                // ParseExact takes only four-digit year, month and day joined by hyphens, so
                // slash-separated text throws and yields null.
                return DateTime.ParseExact((string)value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null or non-DateTime value makes this cast throw, so the method returns an
                // empty string.
                DateTime date = (DateTime)value; 
                // Formats with the invariant culture, so the output matches the invariant
                // "yyyy-MM-dd" shape the forward conversion reads back.
                return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
