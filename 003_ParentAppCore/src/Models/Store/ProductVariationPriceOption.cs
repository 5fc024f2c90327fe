namespace ParentApp.Core.Models.Store;

/// <summary>
/// The price depends on the variation chosen; the description is the pricing text the server
/// gives for the product.
/// </summary>
public class ProductVariationPriceOption : PaymentOption
{
	private readonly string _priceDescription;

	public ProductVariationPriceOption(string priceDescription)
	{
		_priceDescription = priceDescription;
	}

	public override string PriceDescription => _priceDescription;
}
