namespace ParentApp.Core.Models.Store;

/// <summary>
/// The parent pays the whole TotalAmount or a part of it of at least MinimumPaymentAmount.
/// </summary>
public class PartPayInstallmentsPriceOption : PaymentOption
{
	public decimal MinimumPaymentAmount { get; }
	public decimal TotalAmount { get; }

	public PartPayInstallmentsPriceOption(decimal minimumPaymentAmount, decimal totalAmount)
	{
		MinimumPaymentAmount = minimumPaymentAmount;
		TotalAmount = totalAmount;
	}

	public override string PriceDescription => $"£{TotalAmount:F2} (part payments from £{MinimumPaymentAmount:F2})";
}
