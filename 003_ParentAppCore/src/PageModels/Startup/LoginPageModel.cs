/*
 * Drives a sign-in screen. It checks that an email and a password were entered, then asks the app
 * environment to start sign-in. The resulting context is either handed to a profile selection
 * page, or completed with its first available contact and routed to PIN entry or the child page,
 * depending on whether a parent PIN exists. Any sign-in failure shows one invalid-login alert and
 * is logged. Two more commands open external pages in the system browser, and a navigation query
 * can set a flag for adding another account.
 */
using System.Security.Authentication;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;
using Microsoft.Extensions.DependencyInjection;
using ParentApp.Core.Constants;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.PageModels.Base;
using AppFramework.Core.Models.WebServices.Authentication;
using AppFramework.Core.Models.Controls;

namespace ParentApp.Core.PageModels.Startup;

public partial class LoginPageModel : PageModelBase
{
    /// <summary>
    /// Query key that ApplyQueryAttributes looks up, so callers that navigate here must pass
    /// exactly this string.
    /// </summary>
    private static readonly string IsAddAnotherAccountKey = "IsAddAnotherAccountKey";
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IPinService _pinService;

    #region Properties

    [ObservableProperty] private bool _isAddAnotherAccount;
    [ObservableProperty]
    private string _email;

    [ObservableProperty]
    private InputState _emailState;

    [ObservableProperty]
    private string _password;

    [ObservableProperty]
    private InputState _passwordState;

    #endregion

    #region Functions

    public LoginPageModel(IPageService pageService, IAppEnvironment appEnvironment, IPinService pinService)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _pinService = pinService;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue(IsAddAnotherAccountKey, out var isAddAnotherAccount))
        {
            // The direct cast throws if the query value is not a boxed bool, and nothing in this
            // method catches that.
            IsAddAnotherAccount = (bool)isAddAnotherAccount;
        }
    }

    [RelayCommand]
    private async Task LoginAsync()
    {
        try
        {
            // Email is checked before password, and each attempt flags one field and shows one
            // alert, so a missing password is only reported once an email is present.
            if (string.IsNullOrEmpty(Email))
            {
                EmailState = InputState.Error;
                await _pageService.DisplayAlert(string.Empty, AppResources.Login_Enter_Email_Message, AppResources.Ok_Option, AlertType.Warning);
                return;
            }
            else if (string.IsNullOrEmpty(Password))
            {
                PasswordState = InputState.Error;
                await _pageService.DisplayAlert(string.Empty, AppResources.Login_Enter_Password_Message, AppResources.Ok_Option, AlertType.Warning);
                return;
            }

            SignInContext signInContext = null;

            // The busy wrapper runs the lambda, which writes the captured local so the result is
            // available after the await.
            await IsBusyFor(async () =>
            {
                signInContext = await _appEnvironment.StartSignInAsync(Email, Password, false);
            });

            // A null context is turned into an exception so that the general catch below shows the
            // same invalid-login alert.
            if (signInContext == null)
            {
                throw new Exception(string.Empty);
            }

            if (signInContext.IsProfileSelectionRequired)
            {
                // Go to select profile screen
                Dictionary<string, object> parameters = new() { { "signInContext", signInContext } };
                // CompleteSignInAsync is not called on this branch, so the unfinished context is
                // passed along for the selection page to finish.
                await _pageService.NavigateToAsync($"{BRANELORNavigationRoute.SelectProfile}", parameters);
            }
            else
            {
                // First throws when AvailableContacts is empty, and the general catch then reports
                // it as an invalid login.
                QUALEDORUserDTO parentContact = signInContext.AvailableContacts.First();
                signInContext.SetSelectedUser(parentContact);

                await _appEnvironment.CompleteSignInAsync(signInContext);

                // The PIN check comes after CompleteSignInAsync, so it tests the parent PIN state
                // once the sign-in is completed.
                if (_pinService.HasPin(UserType.Parent))
                {
                    await _pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}");
                }
                else
                {
                    await _pageService.NavigateToAsync(BRANELORNavigationRoute.EnterPin);
                }
            }
        }
        catch (InvalidCredentialException ice)
        {
            // Both catches show the same alert and differ only in how the exception is logged.
            await _pageService.DisplayAlert(string.Empty, AppResources.Login_Invalid, AppResources.Ok_Option, AlertType.Error);
            Logger.Error(ice, "LoginAsync() failed");
        }
        catch (Exception e)
        {
            await _pageService.DisplayAlert(string.Empty, AppResources.Login_Invalid, AppResources.Ok_Option, AlertType.Error);
            LogException(e);
        }
    }
    #endregion

    [RelayCommand]
    private async Task RecoverPasswordAsync()
    {
        try
        {
            Uri uri = new Uri("https://www.school-portal.example/Parent/ForgottenLogin");
            // A failure to open the browser is only logged, and the user sees no alert.
            await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception e)
        {
            LogException(e);
        }
    }

    [RelayCommand]
    private async Task SelfSignUpAsync()
    {
        try
        {
            // Works the same way as RecoverPasswordAsync, only with a different target page.
            Uri uri = new Uri("https://www.school-portal.example/Parent/SignUp.aspx");
            await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception e)
        {
            LogException(e);
        }
    }
}
