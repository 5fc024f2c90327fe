/*
 * Checks that the new password and its confirmation are equal, then sends the current and new
 * password to the user data service while the page shows as busy. The returned result is turned
 * into an alert, and only a successful change closes the page. Any exception shows the same
 * generic failure alert as an unknown result and is logged.
 */
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Core.PageModels.Settings;

/// <summary>
/// Changes the account password: the current password, the new one and its confirmation.
/// </summary>
public partial class ChangePasswordPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IUserDataService _userDataService;

    [ObservableProperty] private string _currentPassword;
    [ObservableProperty] private string _newPassword;
    [ObservableProperty] private string _confirmPassword;

    public ChangePasswordPageModel(IPageService pageService, IUserDataService userDataService)
    {
        _pageService = pageService;
        _userDataService = userDataService;
    }

    [RelayCommand]
    private async Task ChangePasswordAsync()
    {
        try
        {
            // Compared before any service call, so a mismatch never reaches the service; the
            // comparison is case-sensitive, and two null fields count as equal.
            if (NewPassword != ConfirmPassword)
            {
                await _pageService.DisplayAlert(string.Empty, "The new password and its confirmation do not match.", AppResources.Ok_Option, AlertType.Warning);
                return;
            }

            // The lambda assigns the service's answer; Error is what the switch sees should that
            // assignment not run.
            var result = ChangePasswordResult.Error;
            await IsBusyFor(async () =>
            {
                result = await _userDataService.ChangePasswordAsync(CurrentPassword, NewPassword);
            });

            switch (result)
            {
                case ChangePasswordResult.Success:
                    await _pageService.DisplayAlert(string.Empty, "Your password has been changed.", AppResources.Ok_Option, AlertType.Success);
                    // Leaves the page only after the success alert's task completes; on both
                    // failure branches the page stays open so the user can try again.
                    await _pageService.PopAsync();
                    break;
                case ChangePasswordResult.CurrentPasswordInvalid:
                    await _pageService.DisplayAlert(string.Empty, "The current password is not correct.", AppResources.Ok_Option, AlertType.Error);
                    break;
                // Every other result, Error included, gets the generic message.
                default:
                    await _pageService.DisplayAlert(string.Empty, "The password could not be changed.", AppResources.Ok_Option, AlertType.Error);
                    break;
            }
        }
        catch (Exception ex)
        {
            await _pageService.DisplayAlert(string.Empty, "The password could not be changed.", AppResources.Ok_Option, AlertType.Error);
            LogException(ex);
        }
    }
}
