using System.Collections;
using System.Collections.ObjectModel;
using AppFramework.Controls.Alert;
using AppFramework.Controls.ListSelection;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Controls;
using AppFramework.UI.Controls;
using Syncfusion.Maui.Popup;

namespace AppFramework.AppServices;

/// <summary>
/// Navigation through Shell, alerts and the progress HUD in popups, and selection lists in bottom
/// sheets. The app derives its page service from this and sets its first page in Init.
/// </summary>
public abstract class PageServiceBase : IPageServiceBase
{
    /// <summary>
    /// Open alerts by their view, with the popup that shows each and the task waiting for its
    /// answer. Held here because the alert view keeps its subscribers only weakly.
    /// </summary>
    private readonly Dictionary<WelnelorAlertView, (SfPopup Popup, TaskCompletionSource<bool> Answer)> _openAlerts = new();

    private SfPopup _progressHud;

    public abstract void Init();

    public Task NavigateToAsync(string route, IDictionary<string, object>? parameters = null)
    {
        // Shell copies the parameters, so a missing dictionary goes without parameters.
        return parameters == null
            ? Shell.Current.GoToAsync(route)
            : Shell.Current.GoToAsync(route, parameters);
    }

    public Task NavigateToAsync(string route, bool animate, IDictionary<string, object>? parameters = null)
    {
        return parameters == null
            ? Shell.Current.GoToAsync(route, animate)
            : Shell.Current.GoToAsync(route, animate, parameters);
    }

    public Task NavigateToAsync(string route, string parameterName, object parameterValue)
    {
        return Shell.Current.GoToAsync(route, new Dictionary<string, object> { { parameterName, parameterValue } });
    }

    public Task PopAsync()
    {
        return Shell.Current.Navigation.PopAsync();
    }

    public async Task DisplayAlert(string title, string message, string cancel = "OK", AlertType alertType = AlertType.Default, string iconImage = "")
    {
        await ShowAlertAsync(new WelnelorAlertView(title, message, cancel, alertType: alertType, iconImage: iconImage));
    }

    public Task<bool> DisplayAlert(string title, string message, string accept, string cancel, AlertType alertType = AlertType.Default, string iconImage = "")
    {
        // The alert view takes cancel before accept.
        return ShowAlertAsync(new WelnelorAlertView(title, message, cancel, accept, alertType, iconImage));
    }

    public void DisplayProgressHUD(string? message = null)
    {
        DismissProgressHUD();

        var loadingOverlay = new LoadingOverlay { Message = message };
        _progressHud = new SfPopup
        {
            ShowHeader = false,
            ShowFooter = false,
            AutoSizeMode = PopupAutoSizeMode.Height,
            ContentTemplate = new DataTemplate(() => loadingOverlay)
        };
        _progressHud.Show(false);
    }

    public void DismissProgressHUD()
    {
        if (_progressHud != null)
        {
            _progressHud.Dismiss();
            _progressHud = null;
        }
    }

    public async Task<object?> DisplaySheetSingleSelection(IEnumerable items, object? selectedItem = null, bool isEditable = false)
    {
        var result = await ShowSelectionSheetAsync(items, selectedItem, null, isEditable, false);

        // Back gives the selection the sheet opened with.
        return result is SelectionConfirmedArgs confirmed
            ? confirmed.SelectedItem
            : ((SelectionCancelledArgs)result).OriginalSelectedItem;
    }

    public async Task<IEnumerable<object>?> DisplaySheetMultiSelection(IEnumerable items, ObservableCollection<object>? selectedItems = null, bool isEditable = false)
    {
        var result = await ShowSelectionSheetAsync(items, null, selectedItems, isEditable, true);

        if (result is SelectionConfirmedArgs confirmed)
        {
            return confirmed.SelectedItems;
        }

        // Back puts the caller's collection back as it was when the sheet opened.
        var originalSelectedItems = ((SelectionCancelledArgs)result).OriginalSelectedItems;
        if (selectedItems != null && originalSelectedItems != null && !ReferenceEquals(selectedItems, originalSelectedItems))
        {
            var originalItems = originalSelectedItems.ToList();
            selectedItems.Clear();
            foreach (var item in originalItems)
            {
                selectedItems.Add(item);
            }
        }

        return null;
    }

    public Task OpenWebUriAsync(string url)
    {
        return OpenWebUriAsync(new Uri(url));
    }

    public Task OpenWebUriAsync(Uri uri)
    {
        return Browser.Default.OpenAsync(uri);
    }

    private async Task<bool> ShowAlertAsync(WelnelorAlertView alertView)
    {
        var answer = new TaskCompletionSource<bool>();
        var popup = new SfPopup
        {
            ShowHeader = false,
            ShowFooter = false,
            AutoSizeMode = PopupAutoSizeMode.Height,
            ContentTemplate = new DataTemplate(() => alertView)
        };

        _openAlerts.Add(alertView, (popup, answer));
        alertView.IsAccepted += OnAlertIsAccepted;

        // Closed without a button (the phone's back, a tap outside): the alert is declined.
        popup.Closed += (_, _) => OnAlertIsAccepted(alertView, new AlertEventArgs(false));
        popup.Show(false);

        return await answer.Task;
    }

    private void OnAlertIsAccepted(object sender, AlertEventArgs e)
    {
        var alertView = (WelnelorAlertView)sender;
        if (!_openAlerts.Remove(alertView, out var openAlert))
        {
            return;
        }

        alertView.IsAccepted -= OnAlertIsAccepted;
        openAlert.Popup.Dismiss();
        openAlert.Answer.SetResult(e.IsAccepted);
    }

    /// <summary>
    /// Shows the list in a bottom sheet and closes the sheet once Done or Back is tapped.
    /// </summary>
    private async Task<EventArgs> ShowSelectionSheetAsync(IEnumerable items, object? selectedItem, ObservableCollection<object>? selectedItems, bool isEditable, bool isMultiple)
    {
        var bottomSheetService = WelnelorServiceProvider.ServiceProvider.GetRequiredService<IBottomSheetService>();
        ListSelectionViewModel selectionViewModel = null;

        await bottomSheetService.ShowBottomSheetAsync<ListSelectionViewModel>(viewModel =>
        {
            selectionViewModel = viewModel;
            viewModel.Present(items, selectedItem, selectedItems, isEditable, isMultiple);
            return Task.CompletedTask;
        });

        var result = await selectionViewModel.Result;
        await bottomSheetService.DismissAsync();

        return result;
    }
}
