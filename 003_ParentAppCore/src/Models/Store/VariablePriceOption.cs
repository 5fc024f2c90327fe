namespace ParentApp.Core.Models.Store;

/// <summary>
/// The parent enters an amount from MinimumAmount up to TotalAmount, both included.
/// </summary>
public class VariablePriceOption : PaymentOption
{
	public decimal MinimumAmount { get; }
	public decimal TotalAmount { get; }

	public VariablePriceOption(decimal minimumAmount, decimal totalAmount)
	{
		MinimumAmount = minimumAmount;
		TotalAmount = totalAmount;
	}

	public override string PriceDescription => $"£{MinimumAmount:F2} - £{TotalAmount:F2}";
}
