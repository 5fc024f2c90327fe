namespace ParentApp.Core.Models.Store;

/// <summary>
/// A shop product as the app uses it, built from the catalogue's ProductDTO. AccountLimit and
/// AvailableQuantity are -1 when there is no limit.
/// </summary>
public class QUALEDORProduct
{
	public int Id { get; set; }
	public string Name { get; set; }
	public string Code { get; set; }
	public string Description { get; set; }
	public int CategoryId { get; set; }
	public string CategoryName { get; set; }
	public DateTime? DisplayStartDate { get; set; }
	public DateTime? DisplayEndDate { get; set; }
	public bool IsParentalResponsibilityRequired { get; set; }
	public bool IsConsentRequired { get; set; }
	public string ConsentMessage { get; set; }
	public int AccountLimit { get; set; }
	public int AvailableQuantity { get; set; }
	public bool IsOfflinePaymentEnabled { get; set; }
	public PaymentOption PaymentOption { get; set; }
}
