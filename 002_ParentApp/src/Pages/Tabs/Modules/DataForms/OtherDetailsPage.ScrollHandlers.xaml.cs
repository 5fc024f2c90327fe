/*
 * Supports a data-entry details page: it hides the navigation bar on arrival, fades the custom
 * header in as the list scrolls, and builds numeric list cells bound to each item's fields, using
 * a converter looked up by key in the page or application resources.
 */
using AppFramework.Controls.WelnelorInput;
using AppFramework.Pages.Base;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
namespace ParentApp.Pages.Tabs.Modules.DataForms;

[XamlFilePath("Pages\\Tabs\\Modules\\DataForms\\OtherDetailsPage.xaml")]
public partial class OtherDetailsPage : ContentPageBase
{

    #pragma warning disable 1998
    protected override async Task OnNavigatedToAsync(object? parameter)
    {
        // The bar is hidden before the base navigation logic runs.
        NavigationPage.SetHasNavigationBar(this, false);
        await base.OnNavigatedToAsync(parameter);
    }
    #pragma warning restore 1998

    void OnScrolled(object? sender, ScrolledEventArgs e)
    {
        // Opacity ramps linearly from -32 to 32: ScrollY -32 gives 0, 0 gives 0.5, 32 gives 1.
        if(e.ScrollY > -32)
            Page.Header.SetOpacity((e.ScrollY + 32) / 64);
        else
            Page.Header.SetOpacity(0);
    }

    void OnBackTapped(object? sender, TappedEventArgs e) => Handlers.GoBack();

    /// <summary>
    /// Each cell binds to the item's Title, Value, Editable, Required and HasError properties.
    /// </summary>
    DataTemplate CreateNumericFieldTemplate() => new DataTemplate(() =>
    {
        var input = new WelnelorTextInput();
        input.SetBinding(WelnelorInputBase.TitleProperty, "Title");
        input.SetValue(WelnelorTextInput.KeyboardTypeProperty, Keyboard.Numeric);
        input.SetValue(View.MarginProperty, new Thickness(0, 0, 0, 8));
        input.SetBinding(WelnelorTextInput.TextProperty, "Value");
        input.SetBinding(VisualElement.IsEnabledProperty, "Editable");
        input.SetBinding(WelnelorInputBase.IsRequiredProperty, "Required");
        input.SetBinding(WelnelorInputBase.StateProperty, new Binding("HasError", converter: FindConverter("UDFErrorStateConverter")));
        return new ViewCell { View = input };
    });

    /// <summary>
    /// Page resources are searched first, then application resources; the result is null if no
    /// application exists or the value is not a converter.
    /// </summary>
    IValueConverter? FindConverter(string key) =>
        (Resources.TryGetValue(key, out var value) ? value : Application.Current?.Resources[key]) as IValueConverter;
}
