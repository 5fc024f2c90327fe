/*
 * Payment data for an account: saved cards, balances, a PayPoint balance and barcode, deleting a
 * saved card, and a student's outstanding payments, installments and balances.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.QUALEDOR
{
    public interface IPaymentsDataServices
    {
		Task<UserSavedCardsDTO> GetUserCardDetailsAsync(QUALEDORAccount account = null);

		Task<ICollection<BalanceDTO>> GetBalancesAsync(QUALEDORAccount account = null);
		Task<decimal> GetPayPointBalanceAsync(QUALEDORAccount account = null);
		Task<string> GetUserPayPointBarcodeAsync(QUALEDORAccount account = null);

		Task DeleteUserCardAsync(int savedCardId, QUALEDORAccount account = null);

		Task<ICollection<OutstandingPaymentDTO>> GetOutstandingPaymentsAsync(int studentId = -1, QUALEDORAccount account = null);

		Task<OutstandingInstallmentsCollection> GetOutstandingInstallmentsAsync(int studentId = -1, QUALEDORAccount account = null);

		Task<ICollection<OutstandingBalanceDTO>> GetOutstandingBalancesAsync(int studentId = -1, QUALEDORAccount account = null);

		/// <summary>
		/// This method and EndOrderProcessAsync take no account; EndOrderProcessAsync takes an
		/// order code and a WorldPay return string and returns the same response type as
		/// IOrdersDataServices.StartOrderProcessAsync.
		/// </summary>
		Task<List<int>> GetEncryptedWorldPayReturnsAsync();
		Task<BRANELOROrderTransactionResponseDTO> EndOrderProcessAsync(string orderCode, string worldPayReturn);
	}
}
