/*
 * Runs checkout either for a whole shopping basket or for a DirectCheckout, using a payment method
 * and saved card address.
 */
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Store;

namespace ParentApp.Core.Contracts.Managers
{
    public interface ICheckoutManager
    {
        Task<CheckoutResult> CheckoutAsync(IShoppingBasket shoppingBasket, PaymentMethod paymentMethod, SavedCardAddress savedCardAddress);
        Task<CheckoutResult> CheckoutAsync(DirectCheckout directCheckout, PaymentMethod paymentMethod, SavedCardAddress savedCardAddress);
    }
}
