/*
 * Drives a shopping basket screen. Initialization starts a background pass that gives each product
 * item an image, taken from a cache or downloaded through the products data service. The relay
 * commands change quantities, remove or clear items, and navigate to checkout or back. Basket
 * state lives on AppEnvironment.ShoppingBasket, which the commands read and change through the
 * injected environment. The quantity commands cancel the stepper control's own value change and
 * apply the change through the basket instead, so the shown quantity follows the basket's rules.
 */
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Store;
using System.Diagnostics.CodeAnalysis;

namespace ParentApp.Core.PageModels.Tabs.Store
{
    public partial class ShoppingBasketPageModel : PageModelBase
    {
        #region Private Members

        private readonly IPageService _pageService;
        private readonly IProductsDataServices _productsDataServices;
        private readonly ICacheObjectStore _cacheObjectStore;

        #endregion

        #region Public Properties

        public IAppEnvironment AppEnvironment { get; }
        #endregion

        #region Constructor
        public ShoppingBasketPageModel(IPageService pageService, IAppEnvironment appEnvironment, IProductsDataServices productsDataServices, ICacheObjectStore cacheObjectStore)
        {
            AppEnvironment = appEnvironment;
            _pageService = pageService;
            _productsDataServices = productsDataServices;
            _cacheObjectStore = cacheObjectStore;
        }

        #endregion

        #region Methods

        public override Task InitializeAsync()
        {
            // The image pass is not awaited, so the page can appear before images arrive. A
            // failure that escapes the pass is logged by the handler instead of reaching the
            // caller.
            FetchProductImagesAsync().SafeFireAndForget((ex) => Logger.Error(ex, "FetchProductImagesAsync failed"));

            return Task.CompletedTask;
        }

        /// <summary>
        /// Fetches the product images for each product item in the shopping basket
        /// and sets an image source from it
        /// </summary>
        private async Task FetchProductImagesAsync()
        {
            var basketItems = AppEnvironment.ShoppingBasket.BasketItems.OfType<ProductBasketItem>();

            foreach (var productBasketItem in basketItems)
            {
                // The key holds both the school id and the product id, so the same product id
                // under different schools does not share cached bytes.
                var cacheKey = $"product_photo_{AppEnvironment.SelectedUser.UserDTO.SchoolId}_{productBasketItem.Product.Id}";
                byte[] productImage = null;

                try
                {
                    // A missing entry shows up as KeyNotFoundException and goes to the
                    // fetch-and-insert branch. Any other cache error is only logged and leaves
                    // productImage null.
                    productImage = await _cacheObjectStore.GetObjectAsync<byte[]>(cacheKey);
                }
                catch (KeyNotFoundException)
                {
                    productImage = await GetProductImageAsync(productBasketItem.Product.Id);

                    // The entry expires ten minutes after insertion. If this insert throws, the
                    // finally block still runs for this item, but the exception then leaves the
                    // loop and ends the pass for the remaining items.
                    await _cacheObjectStore.InsertObjectAsync(cacheKey, productImage, DateTimeOffset.Now.AddMinutes(10));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Cache Error getting product image for {ProductId}", productBasketItem.Product.Id);
                }
                finally
                {
                    // The finally block runs on every outcome, so each product item ends with
                    // either its downloaded image or the placeholder file name.
                    if (productImage != null)
                    {
                        // The factory builds a fresh MemoryStream over the same byte array each
                        // time the image source asks for a stream.
                        productBasketItem.BasketItemImageData = ImageSource.FromStream(() => new MemoryStream(productImage));
                    }
                    else
                    {
                        productBasketItem.BasketItemImageData = "placeholder_product.png";
                    }
                }

            }
        }

        /// <summary>
        /// Turns any download failure into a logged null, which the caller stores and then shows as
        /// the placeholder.
        /// </summary>
        private async Task<byte[]> GetProductImageAsync(int productId)
        {
            try
            {
                return await _productsDataServices.GetProductImageAsync(productId);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error while getting product image");
                return null;
            }
        }
        #endregion

        #region Private Command Methods

        [RelayCommand]
        private async Task ValueIncreasingAsync(ValueChangingEventArgs eventArgs)
        {
            try
            {
                // Cancelling stops the control from changing its value by itself. The quantity
                // moves only through IncrementProductQuantity below, after every check passes.
                eventArgs.Cancel = true;

                if (eventArgs.Parameter is not ProductBasketItem basketItem) return;

                // The checks run in order, and the first that matches shows its alert and stops
                // the increment. Only when none match is the quantity raised.
                if (AppEnvironment.ShoppingBasket.HasAccountLimitReached(basketItem.Product, basketItem.Student))
                {
                    await _pageService.DisplayAlert("", $"Account Limit Reached!", "OK");
                }
                else if (AppEnvironment.ShoppingBasket.HasMaximumAvailableQuantityReached(basketItem.Product, basketItem.ProductVariation, basketItem.Student))
                {
                    await _pageService.DisplayAlert("", "You've reached the maximum amount you can purchase", "OK");
                }
                else if (!AppEnvironment.ShoppingBasket.CanAddProduct(basketItem.Product, basketItem.ProductVariation, basketItem.PaymentOptionSelection, basketItem.Student))
                {
                    await _pageService.DisplayAlert("", "You've reached the maximum amount you can purchase.", "OK");
                }
                else if (basketItem.Product.PaymentOption is PartPayInstallmentsPriceOption option && basketItem.PaymentOptionSelection.UnitPrice != option.TotalAmount)
                {
                    // This blocks a part-pay installment product whose selected unit price differs
                    // from the option's total amount.
                    await _pageService.DisplayAlert("", "You've reached the maximum amount you can purchase.", "OK");
                }
                else
                {
                    AppEnvironment.ShoppingBasket.IncrementProductQuantity(basketItem);
                }
            }
            catch (Exception ex)
            {
                // An exception from the checks or the increment is shown as an alert with its
                // message instead of propagating out of the command.
                await _pageService.DisplayAlert("", ex.Message, "OK");
            }
        }

        [RelayCommand]
        private async Task ValueDecreasingAsync(ValueChangingEventArgs eventArgs)
        {
            try
            {
                // Same cancel pattern as the increase command: the basket applies the decrement,
                // not the control.
                eventArgs.Cancel = true;

                if (eventArgs.Parameter is not ProductBasketItem basketItem) return;

                AppEnvironment.ShoppingBasket.DecrementProductQuantity(basketItem);
            }
            catch (Exception ex)
            {
                await _pageService.DisplayAlert("", ex.Message, "OK");
            }
        }

        [RelayCommand]
        private async Task RemoveBasketItemAsync(ShoppingBasketItem basketItem)
        {
            // The alert returns true only when the user picks "Yes", and only then is the item
            // removed.
            var isRemove = await _pageService.DisplayAlert("", "Do you want to remove item from shopping basket?", "Yes", "No");

            if (isRemove)
            {
                AppEnvironment.ShoppingBasket.RemoveBasketItem(basketItem);
            }
        }

        [RelayCommand]
        private async Task NavigateToCheckoutAsync()
        {
            // When the school's online payment module is disabled, the command returns without any
            // message.
            if (!AppEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentModuleEnabled)
            {
                return;
            }

            // A total of 0.80 shows the alert and stays on the page, while a total of exactly 1.00
            // passes this check and navigates to checkout.
            if (AppEnvironment.ShoppingBasket.TotalAmount < 1)
            {
                await _pageService.DisplayAlert("", "Your basket total is less than a pound, you cannot proceed to payment unless it is equal or above £1.00", "OK");
                return;
            }

            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Checkout);
        }

        [RelayCommand]
        private async Task NavigateBackAsync()
        {
            await _pageService.PopAsync();
        }

        [RelayCommand]
        private async Task ClearBasketAsync()
        {
            // Every item is emptied from the basket only after the user confirms with "Yes".
            var clearBasket = await _pageService.DisplayAlert("", "Do you want to remove ALL items from shopping basket?", "Yes", "No");

            if (clearBasket)
            {
                AppEnvironment.ShoppingBasket.EmptyBasket();
            }
        }
        #endregion
    }
}
