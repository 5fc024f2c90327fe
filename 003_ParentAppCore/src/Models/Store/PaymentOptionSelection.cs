using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Core.Models.Store;

/// <summary>
/// What the parent chose for one item under its payment option, and the unit price that follows.
/// </summary>
public class PaymentOptionSelection
{
	public PaymentOption PaymentOption { get; }

	public PaymentOptionSelection(PaymentOption paymentOption)
	{
		PaymentOption = paymentOption;
		// A fixed price needs no choice.
		if (paymentOption is FixedPriceOption fixedPriceOption)
		{
			UnitPrice = fixedPriceOption.Price;
		}
	}

	public decimal UnitPrice { get; private set; }
	public bool IsDeposit { get; private set; }
	public bool IsPartPay { get; private set; }
	public ProductVariationDTO SelectedProductVariation { get; private set; }

	public void SetProductVariation(ProductVariationDTO productVariation)
	{
		SelectedProductVariation = productVariation;
		UnitPrice = productVariation.Price;
	}

	public void SetVariablePricePaymentAmount(decimal amount)
	{
		UnitPrice = amount;
	}

	public void SetPartPayPaymentAmount(decimal amount)
	{
		IsPartPay = true;
		UnitPrice = amount;
	}

	public void SetPartPayTotalAmount()
	{
		IsPartPay = false;
		UnitPrice = ((PartPayInstallmentsPriceOption)PaymentOption).TotalAmount;
	}

	/// <summary>
	/// True pays the deposit now; false pays the total.
	/// </summary>
	public void SetFixedInstallmentOption(bool isDeposit)
	{
		var option = (FixedInstallmentsPriceOption)PaymentOption;
		IsDeposit = isDeposit;
		UnitPrice = isDeposit ? option.DepositAmount : option.TotalAmount;
	}
}
