namespace ParentApp.Core.Models.Store;

/// <summary>
/// A card the school's payment provider keeps for the parent, paid with by its token.
/// </summary>
public class SavedCardPaymentMethod : CardPaymentMethod
{
	public override bool IsNewCard => false;
	public int UserCardId { get; set; }
	public string TokenId { get; set; }
	/// <summary>
	/// 1 Visa, 2 American Express, any other MasterCard.
	/// </summary>
	public int CardType { get; set; }
	public string CardNumber { get; set; }
	public DateTime ExpiryDate { get; set; }

	public override string CardNumberLastDigits => CardNumber;
	public override string ExpiryDateFormatted => ExpiryDate.ToString("MM/yy");
	public override ImageSource CardImage => CardType switch
	{
		1 => "visa.png",
		2 => "americanExpress.png",
		_ => "masterCard.jpg"
	};
}
