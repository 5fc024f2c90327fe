/*
 * Builds the list-cell template that shows each user-defined field as a text input, bound to the
 * item's title, value, editability, required flag and error state. The error-state converter is
 * looked up by key through FindResource, which searches the page's resources first and then the
 * application's.
 */
namespace ParentApp.Pages.Tabs.Modules.DataForms
{
    using AppFramework.Controls.WelnelorInput;
    using AppFramework.Pages.Base;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Internals;
    using ParentApp.Core.Models.WebServices.QUALEDOR;

    public partial class OtherDetailsPage : ContentPageBase
    {
        private DataTemplate CreateUserDefinedFieldTemplate()
        {
            // The factory runs once per created cell, so each item gets its own input and
            // bindings.
            return new DataTemplate(() =>
            {
                var input = new WelnelorTextInput
                {
                    Margin = new Thickness(0, 0, 0, 8)
                };

                input.SetBinding(WelnelorInputBase.TitleProperty, nameof(UserDefinedFieldDTO.Title));
                input.SetValue(WelnelorTextInput.KeyboardTypeProperty, Keyboard.Text);
                input.SetBinding(WelnelorTextInput.TextProperty, nameof(UserDefinedFieldDTO.Value));
                input.SetBinding(VisualElement.IsEnabledProperty, nameof(UserDefinedFieldDTO.Editable));
                input.SetBinding(WelnelorInputBase.IsRequiredProperty, nameof(UserDefinedFieldDTO.Required));
                // If neither resource dictionary has this key, the binding gets a null converter.
                input.SetBinding(
                    WelnelorInputBase.StateProperty,
                    new Binding(
                        nameof(UserDefinedFieldDTO.HasError),
                        converter: FindResource("UDFErrorStateConverter") as IValueConverter));

                var cell = new ViewCell();
                // Each cell gets its own name scope, separate from the page's.
                NameScope.SetNameScope(cell, new NameScope());
                cell.View = input;
                return cell;
            });
        }

        /// <summary>
        /// A page-level entry wins over an application-level entry with the same key, and null
        /// comes back when neither has it.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null
                && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }

            return null;
        }
    }
}
