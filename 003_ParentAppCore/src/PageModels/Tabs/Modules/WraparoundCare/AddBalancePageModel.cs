/*
 * Shows a wraparound-care club's outstanding balance as an item the parent can pay any amount
 * towards, and sends them to the shopping basket once it is added. The balance arrives through
 * ApplyQueryAttributes, so that call must come before InitializeAsync. InitializeAsync then sets
 * up a variable-price offer and hands it to the basket view model. A messenger subscription,
 * active between InitializeAsync and StopAsync, handles the navigation when an AddBasketData
 * message arrives.
 */
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Messaging;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
using ParentApp.Core.ViewModels.Store;

namespace ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare;

public class AddBalancePageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;

    public AddBalancePageModel(IPageService pageService, IAppEnvironment appEnvironment, AddBasketViewModel addBasketViewModel)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        AddBasketViewModel = addBasketViewModel;
    }

    public AddBasketViewModel AddBasketViewModel { get; }

    private OutstandingBalanceDTO _outstandingBalance;

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Throws if the "OutstandingBalance" key is missing or holds another type.
        _outstandingBalance = (OutstandingBalanceDTO)query["OutstandingBalance"];
    }

    public override async Task InitializeAsync()
    {
        // WeakReferenceMessenger throws when the same recipient registers twice for one message
        // type, and InitializeAsync can run again on a revisited page.
        if (!WeakReferenceMessenger.Default.IsRegistered<AddBasketData>(this))
        {
            WeakReferenceMessenger.Default.Register<AddBalancePageModel, AddBasketData>(this, async (r, m) =>
            {
                // The handler reaches the services through the recipient r, not a captured this,
                // so the closure does not keep the page alive. It first pops back with a
                // "noRefresh" parameter and then opens the basket.
                await r._pageService.NavigateToAsync("..", false, new Dictionary<string, object> { { "noRefresh", "noRefresh" } });
                await r._pageService.NavigateToAsync(BRANELORNavigationRoute.ShoppingBasket);
            });
        }

        // The minimum payment is 1 unless the school applies a deposit, for example a configured 5
        // makes it 5. decimal.MaxValue leaves no practical upper limit.
        var minimumPaymentAmount = decimal.One;
        if (_appEnvironment.SchoolConfiguration.QUALEDORWraparoundCareClubsModuleApplyMinimumDeposit)
        {
            minimumPaymentAmount = _appEnvironment.SchoolConfiguration.QUALEDORWraparoundCareClubsModuleDepositAmount;
        }

        var data = new AddBasketData
        {
            Name = _outstandingBalance.ClubName,
            Description = "",
            PriceDescription = "Enter Amount",
            PaymentOption = new VariablePriceOption(minimumPaymentAmount, decimal.MaxValue),
            Item = _outstandingBalance
        };
        await AddBasketViewModel.InitAsync(data);
    }
    
    public override Task StopAsync()
    {
        WeakReferenceMessenger.Default.Unregister<AddBasketData>(this);
        return base.StopAsync();
    }
}
