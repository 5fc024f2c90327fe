/*
 * A card not yet saved, listed as "New card" instead of digits.
 */
namespace ParentApp.Core.Models.Store;

public class NewCardPaymentMethod : CardPaymentMethod
{
	public override bool IsNewCard => true;
	public override string CardNumberLastDigits => "New card";
}
