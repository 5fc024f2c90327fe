namespace ParentApp.Core.Models.Store;

/// <summary>
/// The order the server made for a checkout; WorldPayUrl is the bank's page to open when the
/// result type asks for bank authentication.
/// </summary>
public class CheckoutResult
{
	public CheckoutResultType CheckoutResultType { get; }
	public int InternalOrderId { get; }
	public string? InternalOrderNumber { get; }
	public string? WorldPayUrl { get; }

	public CheckoutResult(CheckoutResultType checkoutResultType, int internalOrderId, string internalOrderNumber, string? worldPayUrl)
	{
		CheckoutResultType = checkoutResultType;
		InternalOrderId = internalOrderId;
		InternalOrderNumber = internalOrderNumber;
		WorldPayUrl = worldPayUrl;
	}
}
