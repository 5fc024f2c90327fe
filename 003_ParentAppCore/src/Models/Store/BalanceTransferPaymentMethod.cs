using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Core.Models.Store;

/// <summary>
/// Payment moved from a child's club balance or dinner money balance.
/// </summary>
public class BalanceTransferPaymentMethod : PaymentMethod
{
	public override BRANELORPaymentMethodsDTO PaymentMethodId => BRANELORPaymentMethodsDTO.ClubTransfer;
	public int StudentId { get; set; }
	public string StudentName { get; set; }
	public int ClubId { get; set; }
	public string ClubName { get; set; }
	public bool IsDinnerMoneyBalance { get; set; }
	public decimal Balance { get; set; }
	public string BalanceFormatted => $"£{Balance:F2}";
}
