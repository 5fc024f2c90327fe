/*
 * Runs the startup PIN screen for the parent user. InitializeAsync first tries biometric sign-in
 * when it is enabled and the user was already asked about it. Otherwise it loads the stored PIN
 * and switches to create mode when there is none. The PinTextChanged command fills five indicator
 * dots and acts once five characters are in: it either checks the entry against the stored PIN, or
 * runs a create-then-confirm flow that keeps the first entry in memory. Successful paths hide the
 * keyboard and navigate home, and ForgotPin resets the whole app environment after the user
 * confirms.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Contracts.AppServices;
using CommunityToolkit.Mvvm.Messaging;
using AppFramework.Core.Models.WebServices.Authentication;
using ParentApp.Core.Constants;
using System.Diagnostics.CodeAnalysis;
using ParentApp.Core.Contracts.Environment;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Models.Controls;

namespace ParentApp.Core.PageModels.Startup;

public partial class EnterPinPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IPinService _pinService;
    private readonly IBiometricService _biometricService;

    /// <summary>
    /// Prompt above the dots, switched between the enter, create and confirm texts as the flow
    /// moves on.
    /// </summary>
    [ObservableProperty] private string? enterPinMessage;
    /// <summary>
    /// Set to false when no PIN is stored, since there is then nothing to reset.
    /// </summary>
    [ObservableProperty] private bool isResetPinOptionAvailable = true;


    [ObservableProperty] private string? enteredPin;
    /// <summary>
    /// PinCheckedN is true once at least N characters are typed; for example, with 3 characters, 1
    /// to 3 are true and 4 and 5 are false.
    /// </summary>
    [ObservableProperty] private bool pinChecked1;
    [ObservableProperty] private bool pinChecked2;
    [ObservableProperty] private bool pinChecked3;
    [ObservableProperty] private bool pinChecked4;
    [ObservableProperty] private bool pinChecked5;

    /// <summary>
    /// Stored parent PIN, loaded in InitializeAsync; null or empty puts the page into create mode.
    /// It stays unset when biometric sign-in succeeds, because the page navigates away first.
    /// </summary>
    string _currentPin;
    /// <summary>
    /// First entry held during PIN creation until the confirmation entry arrives; null or empty
    /// means no entry is pending.
    /// </summary>
    string? _firstPinEntered;

    public EnterPinPageModel(IPageService pageService, IAppEnvironment appEnvironment, IPinService pinService, IBiometricService biometricService)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _pinService = pinService;

        _biometricService = biometricService;
    }

    public override async Task InitializeAsync()
    {
        EnterPinMessage = AppResources.Pin_Message_Enter_Pin;

        //If biometirc is enabled and any biometric signature is available, popup biometric signin automatically
        if(_biometricService.IsBiometricOptionEnabled() && _biometricService.IsUserAskedBiometricOption())
        {
            // Success goes straight home and skips loading the stored PIN.
            if(await _biometricService.TryBiometricAuthenticateAsync())
            {
                await NavigateAppHomeAsync();
                return;
            }
        }

        _currentPin = _pinService.GetPin(UserType.Parent);
        if (string.IsNullOrEmpty(_currentPin))
        {
            //If there is no PIN then ask user to create a new one
            EnterPinMessage = AppResources.Pin_Message_Create_Pin;
            IsResetPinOptionAvailable = false;
        }

        // Waits 100 ms, then broadcasts the "PresentKeyboard" string message to whichever
        // recipient is registered for it.
        await Task.Delay(100);
        WeakReferenceMessenger.Default.Send("PresentKeyboard");
    }

    async Task NavigateAppHomeAsync()
    {
        WeakReferenceMessenger.Default.Send("HideKeyboard");
        await _pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}");
    }

    #region Commands
    [RelayCommand]
    async Task ForgotPinAsync()
    {
        // Only the OK answer resets; after ResetAsync clears the environment, Init restarts the
        // page service.
        if (await _pageService.DisplayAlert(string.Empty, AppResources.Pin_Reset_Message, AppResources.Ok_Option, AppResources.Cancel_Option, AlertType.YesNo))
        {
            //reset and reinitialise the app
            await _appEnvironment.ResetAsync();
            _pageService.Init();
        }
    }

    [RelayCommand]
    async Task PinTextChangedAsync(string pin)
    {
        PinChecked1 = pin.Length >= 1;
        PinChecked2 = pin.Length >= 2;
        PinChecked3 = pin.Length >= 3;
        PinChecked4 = pin.Length >= 4;
        PinChecked5 = pin.Length >= 5;

        // The indicators follow the pin parameter, but this check reads the bound EnteredPin;
        // nothing else happens until five characters are entered.
        if (EnteredPin.Length == 5)
        {
            // Verify mode: a match goes home, and a mismatch shows an alert, then clears the input
            // and the dots so the user can retry.
            if (!string.IsNullOrEmpty(_currentPin))
            {
                if (EnteredPin.Equals(_currentPin))
                {
                    await NavigateAppHomeAsync();
                    return;
                }

                await _pageService.DisplayAlert(string.Empty, AppResources.Pin_Wrong_Message, AppResources.Ok_Option, AlertType.DangerInfo);
                EnteredPin = "";
                PinChecked1 = false;
                PinChecked2 = false;
                PinChecked3 = false;
                PinChecked4 = false;
                PinChecked5 = false;
                return;
            }

            // A pending first entry means this is the confirmation entry.
            if (!string.IsNullOrEmpty(_firstPinEntered))
            {
                if (EnteredPin.Equals(_firstPinEntered))
                {
                    _pinService.SetPin(EnteredPin, UserType.Parent);

                    WeakReferenceMessenger.Default.Send("HideKeyboard");
                    // The biometric question is asked at most once: only when the device supports
                    // it and the user has not been asked. The asked flag is set whatever the
                    // answer.
                    if(await _biometricService.IsDeviceSupportsBiometricAuthenticationAsync() && !_biometricService.IsUserAskedBiometricOption())
                    {
                        if(await _pageService.DisplayAlert(string.Empty, "Do you want to turn ON your biometric authentication?", AppResources.Yes_Option, AppResources.No_Option, AlertType.DangerInfo))
                        {
                            _biometricService.SetBiometricOptionEnabled(true);
                        }
                        else
                        {
                            _biometricService.SetBiometricOptionEnabled(false);
                        }

                        _biometricService.SetUserAskedBiometricOption(true);
                    }

                    await NavigateAppHomeAsync();
                    return;
                }
                // On mismatch both entries are discarded, so creation restarts from the first
                // entry.
                await _pageService.DisplayAlert(string.Empty, AppResources.Pin_Mismatch_Message, AppResources.Ok_Option, AlertType.DangerInfo);
                //reset to create a new PIN again
                EnterPinMessage = AppResources.Pin_Message_Create_Pin;
                _firstPinEntered = "";
                EnteredPin = "";
                PinChecked1 = false;
                PinChecked2 = false;
                PinChecked3 = false;
                PinChecked4 = false;
                PinChecked5 = false;
                return;
            }
            else
            {
                //save the first PIN in in-memony for confirmation
                _firstPinEntered = EnteredPin;
                // Moves to the confirmation step and clears the input so the same PIN can be typed
                // again.
                EnterPinMessage = AppResources.Pin_Message_Confirm_Pin;
                EnteredPin = "";
                PinChecked1 = false;
                PinChecked2 = false;
                PinChecked3 = false;
                PinChecked4 = false;
                PinChecked5 = false;
            }
        }
    }
    #endregion
}
