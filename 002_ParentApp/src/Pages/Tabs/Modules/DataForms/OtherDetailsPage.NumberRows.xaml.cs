/*
 * Builds the row template for numeric user-defined fields: each row is a text input with a numeric
 * keyboard, bound to the field's title, value, editability, required flag and error flag. The
 * error flag reaches the input's state through a converter found by key in the page's resources,
 * then the application's.
 */
#nullable disable
using AppFramework.Controls.WelnelorInput;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class OtherDetailsPage : global::AppFramework.Pages.Base.ContentPageBase
{
  private DataTemplate CreateNumericFieldTemplate()
  {
    // The factory runs once for each row created, so every row gets its own input.
    return new DataTemplate(() =>
    {
      var input = new WelnelorTextInput();
      input.SetBinding(WelnelorInputBase.TitleProperty, nameof(UserDefinedFieldDTO.Title));
      input.SetValue(WelnelorTextInput.KeyboardTypeProperty, Keyboard.Numeric);
      input.Margin = new Thickness(0, 0, 0, 8);
      input.SetBinding(WelnelorTextInput.TextProperty, nameof(UserDefinedFieldDTO.Value));
      input.SetBinding(VisualElement.IsEnabledProperty, nameof(UserDefinedFieldDTO.Editable));
      input.SetBinding(WelnelorInputBase.IsRequiredProperty, nameof(UserDefinedFieldDTO.Required));
      input.SetBinding(WelnelorInputBase.StateProperty, new Binding(nameof(UserDefinedFieldDTO.HasError), converter: FindErrorStateConverter()));
      return new ViewCell { View = input };
    });
  }

  private IValueConverter FindErrorStateConverter()
  {
    const string key = "UDFErrorStateConverter";
    // The page's resources are checked first, so a page-level entry with this key wins over an
    // application-level one.
    if (Resources.TryGetValue(key, out var resource))
      return (IValueConverter) resource;
    if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out resource))
      return (IValueConverter) resource;
    return null;
  }
}
