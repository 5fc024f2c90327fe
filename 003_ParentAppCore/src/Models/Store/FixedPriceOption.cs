/*
 * A set price that needs no choice, shown in pounds to two decimals.
 */
namespace ParentApp.Core.Models.Store;

public class FixedPriceOption : PaymentOption
{
	public decimal Price { get; }

	public FixedPriceOption(decimal price)
	{
		Price = price;
	}

	public override string PriceDescription => $"£{Price:F2}";
}
