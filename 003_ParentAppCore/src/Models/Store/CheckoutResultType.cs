/*
 * Checkout outcomes; Success is zero, so it is the default.
 */
namespace ParentApp.Core.Models.Store
{
    public enum CheckoutResultType
    {
        Success,
        BankRequiresAuthentication
    }
}
