/*
 * Starts an order and payment process, lists the current contact's orders, and asks which products
 * are in stock. Each call gets its service token from the context provider. The start and stock
 * calls also set the enhanced-logging flag on that token before posting.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;
using System.Resources;

namespace ParentApp.Core.DataServices.QUALEDOR
{
    public class OrdersDataServices : IOrdersDataServices
    {
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;

        public OrdersDataServices(

            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }



        /// <summary>
        /// The payment DTO is posted unchanged, and the server's transaction response is returned
        /// as deserialized.
        /// </summary>
        public async Task<BRANELOROrderTransactionResponseDTO> StartOrderProcessAsync(PaymentProcessDTO ppo, Models.Environment.QUALEDORAccount account = null
            )
        {
            var dataContext = await _contextProvider.GetContextAsync(account);
            // Set on this context's token just before the post, so this request is sent with the
            // flag on.
            dataContext.ServiceToken.EnableEnhancedLogging = true;
            return await _serviceExecutor.PostAsync<PaymentProcessDTO, BRANELOROrderTransactionResponseDTO>($"api/v1/qualedor/orders/startOrderProcess", ppo, dataContext.ServiceToken);
        }

        public async Task<UserOrdersDTO> OrdersByUserAsync(Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);

            return await _serviceExecutor.GetAsync<UserOrdersDTO>($"api/v1/qualedor/orders/OrdersByUser/{context.ContactId}", context.ServiceToken);
        }

        /// <summary>
        /// No account is taken, so the context comes from the provider's defaults.
        /// </summary>
        public async Task<ProductStockListDTO> IsItemInStock(List<int> productIDs)
        {
            var context = await _contextProvider.GetContextAsync();
            List<QUALEDORStockItemDTO> mcasstockDTO = new List<QUALEDORStockItemDTO>();
            // Each product id becomes one stock item. An empty list posts an empty array, and a
            // null list throws here.
            foreach (var productID in productIDs)
            {
                mcasstockDTO.Add(new QUALEDORStockItemDTO
                {
                    orderItemProductID = productID
                });
            }
            context.ServiceToken.EnableEnhancedLogging = true;
            return await _serviceExecutor.PostAsync<List<QUALEDORStockItemDTO>, ProductStockListDTO>($"api/v1/qualedor/orders/isItemInStock", mcasstockDTO, context.ServiceToken);
        }
    }
}
