/*
 * Builds, in code, the list-cell template for the page's user-defined fields: each cell holds one
 * text input bound to a field's title, value, editable, required and error flags. The error flag
 * becomes the input's state through a converter looked up by key, first in the page's resources
 * and then in the application's.
 */
using AppFramework.Controls.WelnelorInput;
using AppFramework.Converters;
using AppFramework.Pages.Base;
using AppLogger;
using AppLogger.Constants;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;
using Syncfusion.Maui.ListView;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class OtherDetailsPage : ContentPageBase
{
    private const string ErrorStateConverterKey = "UDFErrorStateConverter";

    public OtherDetailsPage(OtherDetailsPageModel otherDetailsPageModel)
        : base(otherDetailsPageModel)
    {
    }

    private DataTemplate CreateUserDefinedFieldTemplate()
    {
        return new DataTemplate(() =>
        {
            var input = new WelnelorTextInput();

            input.SetBinding(WelnelorInputBase.TitleProperty, new Binding(nameof(UserDefinedFieldDTO.Title)));
            input.SetValue(WelnelorTextInput.KeyboardTypeProperty, Keyboard.Text);
            // The 8-unit bottom margin spaces stacked inputs apart.
            input.SetValue(View.MarginProperty, new Thickness(0, 0, 0, 8));
            input.SetBinding(WelnelorTextInput.TextProperty, new Binding(nameof(UserDefinedFieldDTO.Value)));
            input.SetBinding(VisualElement.IsEnabledProperty, new Binding(nameof(UserDefinedFieldDTO.Editable)));
            input.SetBinding(WelnelorInputBase.IsRequiredProperty, new Binding(nameof(UserDefinedFieldDTO.Required)));
            // If no converter is found, the binding gets a null converter, so HasError reaches
            // State unconverted.
            input.SetBinding(
                WelnelorInputBase.StateProperty,
                new Binding(nameof(UserDefinedFieldDTO.HasError), converter: FindErrorStateConverter()));

            return new ViewCell { View = input };
        });
    }

    /// <summary>
    /// Page resources take precedence over application resources. A page resource under this key
    /// that is not an IValueConverter yields null instead of falling through to the application's
    /// resources.
    /// </summary>
    private IValueConverter FindErrorStateConverter()
    {
        if (Resources != null && Resources.TryGetValue(ErrorStateConverterKey, out var pageResource))
        {
            return pageResource as IValueConverter;
        }

        if (Application.Current?.Resources != null
            && Application.Current.Resources.TryGetValue(ErrorStateConverterKey, out var appResource))
        {
            return appResource as IValueConverter;
        }

        return null;
    }
}
