/*
 * Shows one product and hosts the view model that adds it to the basket. ApplyQueryAttributes must
 * run before InitializeAsync, because initialization reads the product it stores. InitializeAsync
 * subscribes the page to AddBasketData messages so a finished purchase pops it. On the first run
 * it also builds the add-to-basket data and view model. StopAsync removes the subscription.
 */
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.ViewModels.Store;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ParentApp.Core.PageModels.Tabs.Store;

public partial class ProductDetailsPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;

    private ViewModels.Store.AddBasketViewModel? _addBasketViewModel;
    public ViewModels.Store.AddBasketViewModel? AddBasketViewModel
    {
        get => _addBasketViewModel;
        set
        {
            // Equal values are ignored, so a repeated assignment raises no property change.
            if (Equals(_addBasketViewModel, value)) return;
            _addBasketViewModel = value;
            OnPropertyChanged();
        }
    }

    private Models.Store.ProductPresentation _productPresentation;
    public Models.Store.ProductPresentation ProductPresentation
    {
        get => _productPresentation;
        set
        {
            if (Equals(_productPresentation, value)) return;
            _productPresentation = value;
            OnPropertyChanged();
        }
    }

    public ProductDetailsPageModel(IPageService pageService, IAppEnvironment appEnvironment)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Requires a "ProductPresentation" entry; InitializeAsync reads its QUALEDORProduct.
        ProductPresentation = (Models.Store.ProductPresentation)query["ProductPresentation"];
    }

    [RelayCommand]
    private async Task NavigateShoppingBasketAsync()
    {
        await _pageService.NavigateToAsync(BRANELORNavigationRoute.ShoppingBasket);
    }

    public override async Task InitializeAsync()
    {
        //Pop this page when purchase done
        if (!WeakReferenceMessenger.Default.IsRegistered<AddBasketData>(this))
        {
            // The handler uses the recipient argument r rather than capturing this, so the weak
            // messenger can still release the page. The IsRegistered check prevents a second
            // registration for the same recipient and message type.
            WeakReferenceMessenger.Default.Register<ProductDetailsPageModel, AddBasketData>(this, async (r, m) =>
            {
                await r._pageService.PopAsync();
            });
        }

        //Check if product consent require
        var showConsent = _appEnvironment.ShoppingBasket.BasketItems.OfType<Models.Store.ProductBasketItem>().FirstOrDefault(x => x.Product.Id == ProductPresentation.QUALEDORProduct.Id) is null && ProductPresentation.QUALEDORProduct.IsConsentRequired;

        // showConsent is true only when the product requires consent and the basket has no
        // ProductBasketItem with the same product Id. If the product is already in the basket, no
        // consent is asked again. The IsInitialized guard builds the view model only once.
        if (!IsInitialized)
        {
            AddBasketData addBasketData = new AddBasketData
            {
                Name = ProductPresentation.QUALEDORProduct.Name,
                Description = ProductPresentation.QUALEDORProduct.Description,
                PriceDescription = ProductPresentation.QUALEDORProduct.PaymentOption.PriceDescription,
                PaymentOption = ProductPresentation.QUALEDORProduct.PaymentOption,
                Item = ProductPresentation.QUALEDORProduct,
                IsConsentRequired = showConsent,
                ConsentMessage = ProductPresentation.QUALEDORProduct.ConsentMessage
            };

            // The view model is resolved from the global provider. It is assigned before
            // InitAsync, so the UI gets the property change first.
            AddBasketViewModel = WelnelorServiceProvider.ServiceProvider.GetRequiredService<AddBasketViewModel>();
            await AddBasketViewModel.InitAsync(addBasketData);
        }
    }

    public override Task StopAsync()
    {
        // Unregistering on stop means a later purchase message no longer pops this page.
        WeakReferenceMessenger.Default.Unregister<AddBasketData>(this);
        return base.StopAsync();
    }
}
