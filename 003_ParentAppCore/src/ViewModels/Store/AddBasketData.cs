/*
 * Carries what the add-to-basket screen shows and needs: display texts, the payment option, the
 * item being bought (typed as object) and the consent settings.
 */
namespace ParentApp.Core.ViewModels.Store;

using ParentApp.Core.Models.Store;

public class AddBasketData
{
	public string Name { get; set; }

	public string Description { get; set; }

	public string PriceDescription { get; set; }

	public PaymentOption PaymentOption { get; set; }

	public object Item { get; set; }

	public bool IsConsentRequired { get; set; }

		public string ConsentMessage { get; set; } = "";
}
