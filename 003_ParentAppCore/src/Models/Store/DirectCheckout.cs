namespace ParentApp.Core.Models.Store;

/// <summary>
/// An existing outstanding order paid on its own, outside the basket.
/// </summary>
public class DirectCheckout
{
	public int OrderID { get; set; }
	public string OrderNumber { get; set; }
	public decimal TotalAmount { get; set; }
}
