namespace ParentApp.Core.Models.Store;

/// <summary>
/// The parent pays the DepositAmount now and the rest in instalments, or the whole TotalAmount.
/// </summary>
public class FixedInstallmentsPriceOption : PaymentOption
{
	public decimal DepositAmount { get; }
	public decimal TotalAmount { get; }

	public FixedInstallmentsPriceOption(decimal depositAmount, decimal totalAmount)
	{
		DepositAmount = depositAmount;
		TotalAmount = totalAmount;
	}

	public override string PriceDescription => $"£{TotalAmount:F2} in instalments";
}
