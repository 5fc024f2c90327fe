namespace ParentApp.Core.Models.Store;

/// <summary>
/// How an item is priced: a fixed price, an amount the parent chooses within a range, part
/// payments, a deposit with fixed instalments, or a price per product variation.
/// </summary>
public abstract class PaymentOption
{
	/// <summary>
	/// The price as shown to the parent, for example "£12.50".
	/// </summary>
	public abstract string PriceDescription { get; }
}
