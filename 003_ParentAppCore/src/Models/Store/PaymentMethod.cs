using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Core.Models.Store;

/// <summary>
/// A way to pay at checkout; PaymentMethodId is the payment method the order is sent with.
/// </summary>
public abstract class PaymentMethod
{
	public abstract BRANELORPaymentMethodsDTO PaymentMethodId { get; }
}
