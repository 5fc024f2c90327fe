/*
 * A bottom sheet that shows the account currently selected in the account store and offers two
 * actions. Each action closes the sheet before navigating: one goes to the accounts route, and the
 * other goes to the login route with an add-another-account flag set to true.
 */
using AppFramework.Controls.BottomSheet;
using AppFramework.Core.Contracts.AppServices;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;

namespace ParentApp.Views.Account;

public partial class SwitchStudentView : WelnelorBottomSheet
{
    private readonly IPageService _pageService;
    private readonly IBottomSheetService _bottomSheetService;
    private readonly IAccountStore _accountStore;

    public IAppEnvironment AppEnvironment { get; }
    /// <summary>
    /// This asks the store on every read and does not cache the result.
    /// </summary>
    public Core.Models.Environment.QUALEDORAccount SelectedAccount => _accountStore.GetSelectedAccount();

    public SwitchStudentView(IPageService pageService,
        IBottomSheetService bottomSheetService,
        IAppEnvironment appEnvironment,
        IAccountStore accountStore)
    {
        _pageService = pageService;
        _bottomSheetService = bottomSheetService;
        _accountStore = accountStore;
        AppEnvironment = appEnvironment;
        InitializeComponent();
    }

    private async void WelnelorButton_OnClicked(object? sender, EventArgs e)
    {
        // The dismiss is awaited first, so navigation starts only after the sheet has closed.
        await _bottomSheetService.DismissAsync();
        await _pageService.NavigateToAsync(BRANELORNavigationRoute.Accounts);
    }

    private async void TapGestureRecognizer_OnTapped(object? sender, TappedEventArgs e)
    {
        await _bottomSheetService.DismissAsync();
        // The key string is passed as is to the navigation call, so it has to match the name the
        // login route looks up.
        var parameter = new Dictionary<string, object>
        {
            {"IsAddAnotherAccountKey", true}
        };

        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.Login}", parameter);
    }
}
