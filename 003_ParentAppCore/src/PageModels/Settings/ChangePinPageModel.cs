using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.Models.WebServices.Authentication;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ParentApp.Core.Contracts.AppServices;

namespace ParentApp.Core.PageModels.Settings;

/// <summary>
/// Changes the PIN in three steps: the current PIN, the new PIN, and the new PIN again.
/// </summary>
public partial class ChangePinPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IPinService _pinService;

    [ObservableProperty] private string? enterPinMessage;

    [ObservableProperty] private string? enteredPin;
    [ObservableProperty] private bool pinChecked1;
    [ObservableProperty] private bool pinChecked2;
    [ObservableProperty] private bool pinChecked3;
    [ObservableProperty] private bool pinChecked4;
    [ObservableProperty] private bool pinChecked5;

    string _currentPin;
    bool _isCurrentPinChecked;
    string? _firstPinEntered;

    public ChangePinPageModel(IPageService pageService, IPinService pinService)
    {
        _pageService = pageService;
        _pinService = pinService;
    }

    public override async Task InitializeAsync()
    {
        EnterPinMessage = AppResources.Pin_Message_Enter_Pin;
        _currentPin = _pinService.GetPin(UserType.Parent);

        // The short delay lets the page finish appearing before the keyboard is requested.
        await Task.Delay(100);
        WeakReferenceMessenger.Default.Send("PresentKeyboard");
    }

    void ClearPin()
    {
        EnteredPin = "";
        PinChecked1 = false;
        PinChecked2 = false;
        PinChecked3 = false;
        PinChecked4 = false;
        PinChecked5 = false;
    }

    #region Commands
    [RelayCommand]
    async Task PinTextChangedAsync(string pin)
    {
        PinChecked1 = pin.Length >= 1;
        PinChecked2 = pin.Length >= 2;
        PinChecked3 = pin.Length >= 3;
        PinChecked4 = pin.Length >= 4;
        PinChecked5 = pin.Length >= 5;

        // Nothing happens until exactly 5 digits are entered.
        if (pin.Length != 5)
        {
            return;
        }

        // Step 1: the current PIN must match the stored one; a wrong PIN clears the input for
        // another try.
        if (!_isCurrentPinChecked)
        {
            if (pin.Equals(_currentPin))
            {
                _isCurrentPinChecked = true;
                EnterPinMessage = AppResources.Pin_Message_Create_Pin;
                ClearPin();
                return;
            }

            await _pageService.DisplayAlert(string.Empty, AppResources.Pin_Wrong_Message, AppResources.Ok_Option, AlertType.DangerInfo);
            ClearPin();
            return;
        }

        // Step 2: the new PIN is held in memory until it is confirmed.
        if (string.IsNullOrEmpty(_firstPinEntered))
        {
            _firstPinEntered = pin;
            EnterPinMessage = AppResources.Pin_Message_Confirm_Pin;
            ClearPin();
            return;
        }

        // Step 3: the confirmation must match before the new PIN is saved.
        if (pin.Equals(_firstPinEntered))
        {
            _pinService.SetPin(pin, UserType.Parent);

            WeakReferenceMessenger.Default.Send("HideKeyboard");
            await _pageService.PopAsync();
            return;
        }

        await _pageService.DisplayAlert(string.Empty, AppResources.Pin_Mismatch_Message, AppResources.Ok_Option, AlertType.DangerInfo);
        // A mismatch starts the new PIN again; the current PIN stays checked.
        EnterPinMessage = AppResources.Pin_Message_Create_Pin;
        _firstPinEntered = "";
        ClearPin();
    }
    #endregion
}
