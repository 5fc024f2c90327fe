/*
 * Builds each row of a date field list as a ViewCell that holds a date input bound to the row's
 * Title, Value, Editable, Required and HasError properties. The converters for the date and the
 * error state are found by key, searching the parent objects given at construction and then the
 * application's resources.
 */
namespace ParentApp.Pages.Tabs.Modules.DataForms;
public partial class OtherDetailsPage : global::AppFramework.Pages.Base.ContentPageBase {
private sealed partial class DateRowTemplate {
// The elements whose resources are searched, nearest first.
private readonly object[] parentValues;
/// <summary>
/// The order of the parent objects matters, because the first one that holds a key wins.
/// </summary>
internal DateRowTemplate(params object[] parentValues) => this.parentValues = parentValues;
internal object LoadDataTemplate() {
    var dataTemplate = new global::Microsoft.Maui.Controls.ViewCell();
    global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(dataTemplate, new global::Microsoft.Maui.Controls.Internals.NameScope());
    var welnelorDateInput = new global::AppFramework.Controls.WelnelorInput.WelnelorDateInput();
    welnelorDateInput.SetBinding(global::AppFramework.Controls.WelnelorInput.WelnelorInputBase.TitleProperty,
        new global::Microsoft.Maui.Controls.Binding("Title"));
    welnelorDateInput.SetValue(global::AppFramework.Controls.WelnelorInput.WelnelorDateInput.IsClearButtonEnabledProperty, true);
    welnelorDateInput.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0.0, 0.0, 0.0, 8.0));
    // If no converter is found under this key, FindResource returns null and Value binds to
    // SelectedDate without conversion.
    welnelorDateInput.SetBinding(global::AppFramework.Controls.WelnelorInput.WelnelorDateInput.SelectedDateProperty,
        new global::Microsoft.Maui.Controls.Binding("Value",
            converter: (global::Microsoft.Maui.Controls.IValueConverter)FindResource("UDFDateConverter")));
    welnelorDateInput.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsEnabledProperty,
        new global::Microsoft.Maui.Controls.Binding("Editable"));
    welnelorDateInput.SetBinding(global::AppFramework.Controls.WelnelorInput.WelnelorInputBase.IsRequiredProperty,
        new global::Microsoft.Maui.Controls.Binding("Required"));
    // HasError is not a state value itself, so the error-state converter maps it onto the input's
    // State.
    welnelorDateInput.SetBinding(global::AppFramework.Controls.WelnelorInput.WelnelorInputBase.StateProperty,
        new global::Microsoft.Maui.Controls.Binding("HasError",
            converter: (global::Microsoft.Maui.Controls.IValueConverter)FindResource("UDFErrorStateConverter")));
    dataTemplate.View = welnelorDateInput;
    return dataTemplate;
}

/// <summary>
/// Skips parents that are not VisualElements. For example, with parents (page, grid) that both
/// define the key, the page's resource is returned.
/// </summary>
private object FindResource(string key) {
    foreach (var parent in parentValues) {
        if (parent is global::Microsoft.Maui.Controls.VisualElement element && element.Resources.TryGetValue(key, out var resource)) {
            return resource;
        }
    }
    // Application.Current can be null, so the app-level lookup is guarded, and null is returned
    // when nothing matches.
    var application = global::Microsoft.Maui.Controls.Application.Current;
    if (application != null && application.Resources.TryGetValue(key, out var applicationResource)) {
        return applicationResource;
    }
    return null;
}
}
}
