/*
 * Loads the product catalogue for the resolved contact and student and turns its raw JSON into app
 * product models, picking a payment option for each product from its price option code. A
 * synthetic All category, whose count is the sum of the other categories' counts, is placed at the
 * front of the category list. The class also fetches a product image as bytes decoded from a
 * Base64 string, and the variations of a product for a student.
 */
using ParentApp.Core.DataServices.Base;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using Newtonsoft.Json;

namespace ParentApp.Core.DataServices.QUALEDOR
{
    public class ProductsDataServices : IProductsDataServices
    {
        /// <summary>
        /// Stored as AccountLimit or AvailableQuantity when the service reports zero or less: 0
        /// becomes -1, while 5 stays 5.
        /// </summary>
        private const int UnlimitedQuantity = -1;
        /// <summary>
        /// These are the id and the name given to the synthetic category that FindProductCatalogue
        /// puts first in the list.
        /// </summary>
        private const int AllCategoryId = -1;
        private const string AllCategory = "All";

        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;

        #region Constructors

        public ProductsDataServices
            (
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider
            )
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }

        #endregion

        public async Task<ProductCatalogue> FindProductCatalogue(QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);

            // The untyped GetAsync returns the body as a string, which Newtonsoft deserializes on
            // the next step.
            var productCatalogueJson = await _serviceExecutor.GetAsync
                ($@"api/v1/qualedor/products/findProductCatalogue/{context.ContactId}/{context.StudentId}",
                    context.ServiceToken);

            var productCatalogueDTO = JsonConvert.DeserializeObject<ProductsWithCategoriesDTO>(productCatalogueJson);

            var products = new List<QUALEDORProduct>();
            foreach (var productDTO in productCatalogueDTO.Products)
            {
                var product = new QUALEDORProduct
                {
                    Id = productDTO.ProductID,
                    Name = productDTO.ProductName,
                    Code = productDTO.ProductCode,
                    Description = productDTO.ProductDescription,

                    CategoryId = productDTO.ProductCategoryID,
                    CategoryName = productDTO.ProductCategoryName,

                    DisplayStartDate = productDTO.DisplayStartDate,
                    DisplayEndDate = productDTO.DisplayEndDate,

                    IsParentalResponsibilityRequired = productDTO.RequiresParentalResponsibility,
                    IsConsentRequired = productDTO.ConsentRequired,
                    ConsentMessage = productDTO.ConsentMessage,

                    AccountLimit = productDTO.AccountLimit > 0 ? productDTO.AccountLimit : UnlimitedQuantity,
                    AvailableQuantity = productDTO.AvailableQuantity > 0 ? productDTO.AvailableQuantity : UnlimitedQuantity,

                    IsOfflinePaymentEnabled = productDTO.IsOfflinePaymentEnabled
                };

                // PriceOption 1 is a fixed price, taken from the per-variation pricing when the
                // product has variations and from the single PriceOptionMin otherwise. Any value
                // other than 1, 2 or 3 leaves PaymentOption unassigned by this code.
                if (productDTO.PriceOption == 1) // fixed
                {
                    if (productDTO.HasVariations)
                    {
                        var productVariationPriceOption = new ProductVariationPriceOption(productDTO.ProductVariationPricing);
                        product.PaymentOption = productVariationPriceOption;
                    } 
                    else
                    {
                        var fixedPriceOption = new FixedPriceOption(productDTO.PriceOptionMin);
                        product.PaymentOption = fixedPriceOption;
                    }
                }
                else if (productDTO.PriceOption == 2) // variable
                {
                    // The variable price option spans PriceOptionMin to PriceOptionMax.
                    var variablePriceOption = new VariablePriceOption(productDTO.PriceOptionMin, productDTO.PriceOptionMax);
                    product.PaymentOption = variablePriceOption;
                }
                else if (productDTO.PriceOption == 3) // installments
                {
                    // Part-pay instalments use the same min and max range. Fixed instalments need
                    // both Deposit and NumberOfInstalments, and a missing value throws, which
                    // stops the whole catalogue from loading.
                    if (productDTO.IsPartPay)
                    {
                        var partPayInstallmentsPriceOption = new PartPayInstallmentsPriceOption(productDTO.PriceOptionMin, productDTO.PriceOptionMax);
                        product.PaymentOption = partPayInstallmentsPriceOption;
                    }
                    else
                    {
                        if (!productDTO.Deposit.HasValue)
                        {
                            throw new Exception("");
                        }

                        if (!productDTO.NumberOfInstalments.HasValue)
                        {
                            throw new Exception("");
                        }

                        // The fixed instalment option is built from the deposit and
                        // PriceOptionMin.
                        var fixedInstallmentsPriceOption = new FixedInstallmentsPriceOption(productDTO.Deposit.Value, productDTO.PriceOptionMin);
                        product.PaymentOption = fixedInstallmentsPriceOption;
                    }
                }

                products.Add(product);
            }

            // ToList gives a separate list, so the All entry can be inserted into it.
            var categories = productCatalogueDTO.ProductCategories.ToList();
            // The All count sums the service's per-category counts and does not count the mapped
            // products: categories of 3 and 4 give 7.
            var productCount = categories.Sum(c => c.ProductCount);

            var allCategory = new ProductCategoryDTO
            {
                ProductCategoryID = AllCategoryId,
                ProductCategoryName = AllCategory,
                ProductCount = productCount
            };

            // Inserting at index 0 makes All the first category.
            categories.Insert(0, allCategory);

            var productCatalogue = new ProductCatalogue
            {
                Products = products,
                ProductCategories = categories
            };

            return productCatalogue;
        }

        public async Task<byte[]> GetProductImageAsync(int productId, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);
            var imagestring = await _serviceExecutor.GetAsync
                ($@"api/v1/qualedor/products/image/{productId}",
                    context.ServiceToken);
            // An empty body or the literal text null means no image, and the method returns null.
            if (string.IsNullOrEmpty(imagestring) || imagestring == "null")
            {
                return null;
            }
            // The jpg data-URI prefix and every double-quote are removed before Base64 decoding,
            // so a quoted data URI and a bare quoted Base64 string both decode.
            return System.Convert.FromBase64String(imagestring.Replace("data:image/jpg;base64,", "").Replace("\"", ""));
        }

        public async Task<ProductVariationsDTO> GetProductVariations(int productId, int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);
            // The request is posted with no body. The product id and the context's student id
            // travel in the route, and the response is deserialized into ProductVariationsDTO.
            var productCatalogueJson = await _serviceExecutor.PostAsync<ProductVariationsDTO>
                ($@"api/v1/qualedor/products/getProductVariations/{productId}/variations/{context.StudentId}",
                    context.ServiceToken);

            return productCatalogueJson;
        }
    }
}
