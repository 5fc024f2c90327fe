/*
 * Starts an order process from a payment DTO, lists the user's orders, and checks stock for
 * products.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.QUALEDOR
{
    public interface IOrdersDataServices
    {
		Task<BRANELOROrderTransactionResponseDTO> StartOrderProcessAsync(PaymentProcessDTO ppo, QUALEDORAccount account = null);

		Task<UserOrdersDTO> OrdersByUserAsync(QUALEDORAccount account = null);

		/// <summary>
		/// IsItemInStock takes a list of product ids, has no account argument, and still returns a
		/// Task.
		/// </summary>
		Task<ProductStockListDTO> IsItemInStock(List<int> productIDs);
	}
}
