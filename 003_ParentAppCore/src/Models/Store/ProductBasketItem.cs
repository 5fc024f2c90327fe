/*
 * Wraps a store product for the basket, with quantity shown and the price taken from the chosen
 * payment option rather than from the product. An optional variation can be given at construction
 * and replaced later, which raises a change notification.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;



namespace ParentApp.Core.Models.Store;

public class ProductBasketItem : ShoppingBasketItem
{
	public QUALEDORProduct Product { get; }
	private ProductVariationDTO _productVariation;
	public ProductVariationDTO ProductVariation
	{
		get => _productVariation;
		set
		{
			// An equal variation returns early without notifying, so the constructor's default
			// null, which matches the initial field, raises nothing.
			if (Equals(_productVariation, value))
			{
				return;
			}

			_productVariation = value;
			OnPropertyChanged();
		}
	}
	public PaymentOptionSelection PaymentOptionSelection { get; }
	public override decimal UnitPrice => PaymentOptionSelection.UnitPrice;
	public override int ItemId => Product.Id;
	public override string Title => Product.Name;
	public override string Details => Product.Description;
	public override bool ShouldDisplayQuantity => true;
	public override bool ShouldDisplayTimer => false;
	public override int ExpiryTimeInSeconds { get; }
	public override bool IsOfflinePaymentEnabled => Product.IsOfflinePaymentEnabled;

	public ProductBasketItem(QUALEDORProduct product, PaymentOptionSelection paymentOptionSelection, Student student, ProductVariationDTO productVariation = null) : base(student)
	{
		Product = product;
		ProductVariation = productVariation;
		PaymentOptionSelection = paymentOptionSelection;

		// Deposit wins over part payment when both are set, and a full payment keeps the base
		// label.
		if (paymentOptionSelection.IsDeposit)
		{
			PaymentTypeText = " (Deposit)";
		}
		else if (paymentOptionSelection.IsPartPay)
		{
			PaymentTypeText = " (Part Payment)";
		}
	}
}
