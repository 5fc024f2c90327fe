using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Core.Models.Store;

/// <summary>
/// Payment by card: a card saved earlier or a new one entered on the bank's page.
/// </summary>
public abstract class CardPaymentMethod : PaymentMethod
{
	public override BRANELORPaymentMethodsDTO PaymentMethodId => BRANELORPaymentMethodsDTO.Card;

	public abstract bool IsNewCard { get; }
	public bool ShouldSaveCard { get; set; }
	public string CardHolderName { get; set; }
	public virtual string CardNumberLastDigits => "";
	public virtual string ExpiryDateFormatted => "";
	public virtual ImageSource CardImage => null;
}
