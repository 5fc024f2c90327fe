namespace ParentApp.Core.Models.WebServices.QUALEDOR.Payments;

/// <summary>
/// A child's balance that can pay for an order: a club balance, or dinner money when ClubID is 0.
/// </summary>
public class BalanceDTO
{
    public int StudentID { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string StudentName { get; set; }
    public int ClubID { get; set; }
    public string ClubName { get; set; }
    public decimal ClubBalance { get; set; }
    public decimal DinnerBalance { get; set; }
    public bool IsDinnerMoneyBalance { get; set; }
}
