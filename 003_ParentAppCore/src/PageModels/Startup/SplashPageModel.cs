using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;

namespace ParentApp.Core.PageModels.Startup;

/// <summary>
/// The first page the shell shows. It binds nothing; it only decides where the app starts.
/// </summary>
public class SplashPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;

    public SplashPageModel(IPageService pageService, IAppEnvironment appEnvironment)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
    }

    public override async Task InitializeAsync()
    {
        // With no stored account the parent has to sign in first.
        if (!_appEnvironment.IsValidAccountExists)
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Login);
            return;
        }

        try
        {
            // Restores the stored session (sign-in with the stored password, school configuration
            // and school details).
            await _appEnvironment.InitAsync();
        }
        catch (Exception ex)
        {
            // A session that cannot be restored is signed in again from the login page.
            LogException(ex);
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Login);
            return;
        }

        // The restored session is unlocked with the PIN (or biometrics) before the tabs are shown.
        await _pageService.NavigateToAsync(BRANELORNavigationRoute.EnterPin);
    }
}
