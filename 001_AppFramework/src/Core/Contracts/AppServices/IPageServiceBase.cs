using System.Collections;
using System.Collections.ObjectModel;
using AppFramework.Core.Models.Controls;

namespace AppFramework.Core.Contracts.AppServices;

/// <summary>
/// Navigation, alerts, progress and selection sheets for page models.
/// </summary>
public interface IPageServiceBase
{
    /// <summary>
    /// Sets the app's first page.
    /// </summary>
    void Init();

    Task NavigateToAsync(string route, IDictionary<string, object>? parameters = null);

    Task NavigateToAsync(string route, bool animate, IDictionary<string, object>? parameters = null);

    Task NavigateToAsync(string route, string parameterName, object parameterValue);

    Task PopAsync();

    /// <summary>
    /// An alert with one button; completes when it is dismissed.
    /// </summary>
    Task DisplayAlert(string title, string message, string cancel = "OK", AlertType alertType = AlertType.Default, string iconImage = "");

    /// <summary>
    /// An alert with two buttons; true when accept was pressed.
    /// </summary>
    Task<bool> DisplayAlert(string title, string message, string accept, string cancel, AlertType alertType = AlertType.Default, string iconImage = "");

    void DisplayProgressHUD(string? message = null);

    void DismissProgressHUD();

    /// <summary>
    /// The chosen item, or null when the sheet was dismissed.
    /// </summary>
    Task<object?> DisplaySheetSingleSelection(IEnumerable items, object? selectedItem = null, bool isEditable = false);

    /// <summary>
    /// The chosen items, or null when the sheet was dismissed.
    /// </summary>
    Task<IEnumerable<object>?> DisplaySheetMultiSelection(IEnumerable items, ObservableCollection<object>? selectedItems = null, bool isEditable = false);

    Task OpenWebUriAsync(string url);

    Task OpenWebUriAsync(Uri uri);
}
