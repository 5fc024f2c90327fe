/*
 * Maps a command parameter string to one of two navigation targets: the PIN change page or the
 * password change page.
 */
using System.Threading.Tasks;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;

namespace ParentApp.Core.PageModels.Settings.Preferences;

public partial class PrivacySecurityPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    
    public PrivacySecurityPageModel(IPageService pageService)
    {
        _pageService = pageService;
    }

    [RelayCommand]
    private async Task NavigateAsync(string page)
    {
        // Only the exact case-sensitive strings "ChangePin" and "Password" navigate; any other
        // value, including null, falls through to default and does nothing.
        switch (page)
        {
            case "ChangePin":
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.ChangePin, null);
                break;
            case "Password":
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.ChangePassword, null);
                break;
            default:
                break;
        }
    }
}
