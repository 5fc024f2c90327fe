/*
 * Six payment methods with fixed values 1 to 6; the default 0 names none of them.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    public enum BRANELORPaymentMethodsDTO
    {
        Card = 1,
        Cash = 2,
        PayPoint = 3,
        Cheque = 4,
        Voucher = 5,
        ClubTransfer = 6
    }
}
