/*
 * Loads a product catalogue, wraps each product with a placeholder image, and shows the products
 * of one chosen category in a bindable collection. InitializeAsync sets the basket icon and title,
 * fetches the catalogue, builds Products and ProductCategories, picks a category, and filters into
 * FilteredProducts. It then starts a background pass that replaces the placeholders with photos
 * from a cache or the data service. FilterProducts reads Products and SelectedProductCategory and
 * rewrites FilteredProducts. The generated commands navigate to product details or the basket, or
 * refilter once IsInitialized is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.Configuration;
using ParentApp.Core.ViewModels.Store;
using Syncfusion.Maui.Core;

namespace ParentApp.Core.PageModels.Tabs.Store
{
    public partial class StorePageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly IAppEnvironment _appEnvironment;
        private readonly IProductsDataServices _productsDataServices;
        private readonly ICacheObjectStore _cacheObjectStore;

        private ObservableCollection<ProductPresentation> filteredProducts;
        public ObservableCollection<ProductPresentation> FilteredProducts
        {
            get => filteredProducts;
            set
            {
                // Neither List nor ObservableCollection overrides Equals, so this compares
                // references: assigning the same instance is ignored, and items added or removed
                // in place never pass through this setter.
                if (Equals(filteredProducts, value))
                {
                    return;
                }

                filteredProducts = value;
                // Change notification is raised under the generated command's property name as
                // well as under FilteredProducts.
                OnPropertyChanged(nameof(ProductCategoryChangedCommand));
                OnPropertyChanged(nameof(FilteredProducts));
            }
        }

        private List<ProductPresentation> products;
        private List<ProductPresentation> Products
        {
            get => products;
            set
            {
                if (Equals(products, value))
                {
                    return;
                }

                // Private and not meant for binding; the catalogue is loaded into this list and
                // each product is added after assignment, so the notification fires while it is
                // still empty.
                products = value;
                OnPropertyChanged(nameof(ProductCategoryChangedCommand));
                OnPropertyChanged(nameof(Products));
            }
        }

        private List<ProductCategoryDTO> productCategories;
        public List<ProductCategoryDTO> ProductCategories
        {
            get => productCategories;
            set
            {
                if (Equals(productCategories, value))
                {
                    return;
                }

                productCategories = value;
                OnPropertyChanged(nameof(ProductCategories));
            }
        }

        private ProductCategoryDTO selectedProductCategory;
        public ProductCategoryDTO SelectedProductCategory
        {
            get => selectedProductCategory;
            set
            {
                if (Equals(selectedProductCategory, value))
                {
                    return;
                }

                selectedProductCategory = value;
                OnPropertyChanged(nameof(ProductCategoryChangedCommand));
                OnPropertyChanged(nameof(SelectedProductCategory));
            }
        }

        BadgeIcon basketIcon;
        public BadgeIcon BasketIcon
        {
            get => basketIcon;
            set
            {
                if (basketIcon == value)
                {
                    return;
                }

                basketIcon = value;
                OnPropertyChanged(nameof(BasketIcon));
            }
        }

        string navigationTitle;
        public string NavigationTitle
        {
            get => navigationTitle;
            set
            {
                if (string.Equals(navigationTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                navigationTitle = value;
                OnPropertyChanged(nameof(NavigationTitle));
            }
        }

        private AddBasketViewModel addBasketViewModel;
        public AddBasketViewModel AddBasketViewModel
        {
            get => addBasketViewModel;
            set
            {
                if (Equals(addBasketViewModel, value))
                {
                    return;
                }

                addBasketViewModel = value;
                OnPropertyChanged(nameof(AddBasketViewModel));
            }
        }

        bool isAddBasketVisible;
        public bool IsAddBasketVisible
        {
            get => isAddBasketVisible;
            set
            {
                if (isAddBasketVisible == value)
                {
                    return;
                }

                isAddBasketVisible = value;
                OnPropertyChanged(nameof(IsAddBasketVisible));
            }
        }

        /// <summary>
        /// Only stores dependencies; nothing is loaded until InitializeAsync runs.
        /// </summary>
        public StorePageModel(IPageService pageService, IAppEnvironment appEnvironment, IProductsDataServices productsDataServices, ICacheObjectStore cacheObjectStore)
        {
            _pageService = pageService;
            _appEnvironment = appEnvironment;
            _productsDataServices = productsDataServices;
            _cacheObjectStore = cacheObjectStore;
        }

        public override async Task InitializeAsync()
        {
            // The icon reflects the basket only as it is when the page initializes.
            BasketIcon = _appEnvironment.ShoppingBasket.BasketItems.Count == 0 ? BadgeIcon.ShoppingBag : BadgeIcon.ShoppingBagFilled;

            NavigationTitle = "Store";
            // The match is ordinal and case-sensitive; with no page named exactly "Products", the
            // title stays "Store".
            var storePage = _appEnvironment.SchoolConfiguration.AvailablePages.FirstOrDefault(m => m.Name.Equals("Products"));
            if (storePage != null)
            {
                NavigationTitle = storePage.Title;
            }

            var productCatalogue = await _productsDataServices.FindProductCatalogue(null);
            
            Products = new List<ProductPresentation>();
            
            foreach (var product in productCatalogue.Products)
            {
                Products.Add(new ProductPresentation
                {
                    QUALEDORProduct = product,
                    ProductImage =  "placeholder_product.png"
                });
            }

            // ToList makes a new list on every call, so the setter always sees a new reference and
            // notifies.
            ProductCategories = productCatalogue.ProductCategories.ToList();
            
            // The catalogue must hold at least one category, since First throws on an empty
            // sequence.
            if(!IsInitialized)
            {
                SelectedProductCategory = productCatalogue.ProductCategories.First();
            }
            else
            {
                // On a reload the category DTOs are new instances, so the earlier choice is found
                // again by ID: a previous ID of 5 that is still present is reselected, and one
                // that has gone falls back to the first category.
                SelectedProductCategory = productCatalogue.ProductCategories.FirstOrDefault(c => c.ProductCategoryID == SelectedProductCategory.ProductCategoryID)
                    ?? productCatalogue.ProductCategories.First();
            }
            
            // A fresh collection reaches the view through the setter; FilterProducts then clears
            // and fills this new, empty instance.
            FilteredProducts = new ObservableCollection<ProductPresentation>();
            FilterProducts();

            // Not awaited, so the page shows placeholders at once; exceptions that leave
            // UpdateProductPhotos go to LogException.
            UpdateProductPhotos().SafeFireAndForget(ex => LogException(ex, null));
        }

        private async Task UpdateProductPhotos()
        {
            foreach(var product in Products)
            {
                // The school ID is part of the key, so schools do not share images; school 12 and
                // product 40 give "product_photo_12_40".
                var cacheKey = $"product_photo_{_appEnvironment.SelectedUser.UserDTO.SchoolId}_{product.QUALEDORProduct.Id}";

                byte[] productImage = null;
                
                try
                {
                    // A missing entry is expected to surface as KeyNotFoundException, which
                    // triggers the fetch below.
                    productImage = await _cacheObjectStore.GetObjectAsync<byte[]>(cacheKey);
                }
                catch(KeyNotFoundException)
                {
                    productImage = await GetProductImageAsync(product.QUALEDORProduct.Id);
                    // An exception thrown here is not caught by the following catch; the finally
                    // still runs, then the exception ends the loop and reaches the fire-and-forget
                    // handler.
                    await _cacheObjectStore.InsertObjectAsync(cacheKey, productImage, DateTimeOffset.Now.AddMinutes(10));
                }
                catch (Exception ex)
                {
                    // Any other cache failure leaves productImage null, so the placeholder stays
                    // for this product.
                    Logger.Error(ex, "Cache Error getting product image for {ProductId}", product.QUALEDORProduct.Id);
                }
                finally
                {
                    if (productImage != null)
                    {
                        // The factory builds a new MemoryStream over the same byte array each time
                        // the source is read, so the image can be loaded more than once.
                        product.ProductImage = ImageSource.FromStream(() => new MemoryStream(productImage));
                    }
                }
            }
        }

        private async Task<byte[]> GetProductImageAsync(int productId)
        {
            try
            {
                // Failures are logged and turned into null, so UpdateProductPhotos handles a
                // failed fetch the same way as a missing image.
                var image = await _productsDataServices.GetProductImageAsync(productId, null);
                return image;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error while getting product image");
                return null;
            }
        }

        private void FilterProducts()
        {
            FilteredProducts.Clear();
            foreach (var product in Products)
            {
                // Category ID -1 lets every product through; any other ID, for example 3, keeps
                // only products whose CategoryId is 3.
                if (SelectedProductCategory.ProductCategoryID == product.QUALEDORProduct.CategoryId || SelectedProductCategory.ProductCategoryID == -1)
                {
                    FilteredProducts.Add(product);
                }
            }
        }
        
        /// <summary>
        /// The toolkit generates NavigateProductDetailsCommand; the tapped item is passed to the
        /// details page under the key "ProductPresentation".
        /// </summary>
        [RelayCommand]
        async Task NavigateProductDetailsAsync(ProductPresentation productPresentation)
        {
            Dictionary<string, object> navigationParameters = new Dictionary<string, object>
            {
                { "ProductPresentation", productPresentation },
            };
            await _pageService.NavigateToAsync("/" + BRANELORNavigationRoute.ProductDetails, navigationParameters);
        }

        /// <summary>
        /// Uses the same route and parameter as NavigateProductDetailsAsync and does not touch
        /// AddBasketViewModel or IsAddBasketVisible.
        /// </summary>
        [RelayCommand]
        async Task DisplayAddBasketAsync(ProductPresentation productPresentation)
        {
            Dictionary<string, object> navigationParameters = new Dictionary<string, object>
            {
                { "ProductPresentation", productPresentation },
            };
            await _pageService.NavigateToAsync("/" + BRANELORNavigationRoute.ProductDetails, navigationParameters);
        }

        /// <summary>
        /// Before initialization this does nothing, because InitializeAsync filters on its own
        /// after choosing the category.
        /// </summary>
        [RelayCommand]
        void ProductCategoryChanged()
        {
            if (IsInitialized)
            {
                FilterProducts();
            }
        }
        
        [RelayCommand]
        async Task NavigateShoppingBasketAsync()
        {
            // The basket page is opened with no parameters.
            await _pageService.NavigateToAsync("/" + BRANELORNavigationRoute.ShoppingBasket, null);
        }
    }
}
