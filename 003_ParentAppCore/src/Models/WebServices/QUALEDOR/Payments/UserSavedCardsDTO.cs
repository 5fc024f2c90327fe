namespace ParentApp.Core.Models.WebServices.QUALEDOR.Payments;

/// <summary>
/// The cards the payment provider keeps for the parent.
/// </summary>
public class UserSavedCardsDTO
{
    public List<UserSavedCardDTO> CardsList { get; set; }
}

/// <summary>
/// A saved card. CardNumber holds the last digits only; CardType is 1 Visa, 2 American Express,
/// any other MasterCard; ExpiryYear may have two digits.
/// </summary>
public class UserSavedCardDTO
{
    public int UserCardDetailID { get; set; }
    public string TokenID { get; set; }
    public string CardHolderName { get; set; }
    public string CardNumber { get; set; }
    public int CardType { get; set; }
    public int ExpiryMonth { get; set; }
    public int ExpiryYear { get; set; }
}
