using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Core.Models.Store;

/// <summary>
/// Payment from the parent's PayPoint balance.
/// </summary>
public class PayPointPaymentMethod : PaymentMethod
{
	public override BRANELORPaymentMethodsDTO PaymentMethodId => BRANELORPaymentMethodsDTO.PayPoint;
	public decimal Balance { get; set; }
	public string BalanceFormatted => $"£{Balance:F2}";
}
