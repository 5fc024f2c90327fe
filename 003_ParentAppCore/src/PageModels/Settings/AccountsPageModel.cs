/*
 * Backs the accounts settings page. InitializeAsync loads a SwitchAccountContext into an
 * observable property, and the commands act on it. Switching passes the chosen contact's account,
 * school, user and first student to the app environment, then resets navigation to the child's
 * home. Signing out asks first, then restarts the app, switches accounts or reloads the list.
 * Failures in loading, switching and signing out are logged, not thrown.
 */
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Environment;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core.PageModels.Settings;

/// <summary>
/// Lists the signed-in accounts with their contacts per school; tapping a contact switches to it.
/// </summary>
public partial class AccountsPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IUserDataService _userDataService;

    /// <summary>
    /// Set by InitializeAsync. SignOutAsync reads its AccountModels to work out which accounts
    /// remain, so it has to be loaded before a sign-out.
    /// </summary>
    [ObservableProperty] private SwitchAccountContext switchAccountContext;

    public AccountsPageModel(IPageService pageService, IAppEnvironment appEnvironment, IUserDataService userDataService)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _userDataService = userDataService;
    }

    public override async Task InitializeAsync()
    {
        try
        {
            await IsBusyFor(async () =>
            {
                // Assigning a new context raises the property change, so the bound list redraws
                // after each reload.
                SwitchAccountContext = await _userDataService.GetSwitchAccountContextAsync();
            });
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }

    [RelayCommand]
    private async Task SwitchAccountAsync(SelectAccountContactModel contact)
    {
        try
        {
            await IsBusyFor(async () =>
            {
                // A SchoolId that is not a whole number makes Convert.ToInt32 throw. The catch
                // then logs it, and the navigation below is skipped.
                await _appEnvironment.SwitchAccountAsync(contact.Account, Convert.ToInt32(contact.SchoolId), contact.UserDTO.UserID, contact.FirstStudentId);
            });

            // The double-slash route replaces the stack, so the child's home is shown again for
            // the switched account.
            await _pageService.NavigateToAsync($"//{BRANELORNavigationRoute.MyChild}");
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }

    [RelayCommand]
    private async Task SignOutAsync(SelectAccountModel accountModel)
    {
        try
        {
            // Answering No leaves the account signed in and the page unchanged.
            if (!await _pageService.DisplayAlert(string.Empty, AppResources.Accounts_Sign_Out_Message, AppResources.Yes_Option, AppResources.No_Option, AlertType.YesNo))
            {
                return;
            }

            await IsBusyFor(async () =>
            {
                await _appEnvironment.SignOutAsync(accountModel.Account);
            });

            // This works from the list loaded before the sign-out, with only the signed-out
            // account removed.
            var remainingAccounts = SwitchAccountContext.AccountModels.Where(a => a != accountModel).ToList();
            // For example, with accounts A and B and A in use: signing out B reloads the list, and
            // signing out A switches to B's first contact. Signing out a lone account restarts the
            // app.
            if (!remainingAccounts.Any())
            {
                // With no account left the app starts again: Splash, then Login.
                _pageService.Init();
            }
            else if (accountModel.IsSelectedAccount)
            {
                // The account in use is gone, so the first remaining account's first contact takes its place.
                await SwitchAccountAsync(remainingAccounts.First().LinkedContacts.First());
            }
            else
            {
                // An account other than the current one was removed, so the list is fetched again.
                await InitializeAsync();
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }

    [RelayCommand]
    private async Task NavigateAddAccountAsync()
    {
        // Login receives IsAddAnotherAccountKey set to true as a navigation parameter.
        var parameters = new Dictionary<string, object>
        {
            { "IsAddAnotherAccountKey", true }
        };

        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.Login}", parameters);
    }
}
