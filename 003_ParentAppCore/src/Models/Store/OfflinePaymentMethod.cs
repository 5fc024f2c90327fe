using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Core.Models.Store;

/// <summary>
/// The parent pays the school outside the app.
/// </summary>
public class OfflinePaymentMethod : PaymentMethod
{
	public override BRANELORPaymentMethodsDTO PaymentMethodId => BRANELORPaymentMethodsDTO.Cash;
}
