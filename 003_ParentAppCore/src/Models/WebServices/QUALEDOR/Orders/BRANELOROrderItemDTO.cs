/*
 * An entry of BRANELOROrderDTO.OrderItems, which PaymentProcessDTO.order carries to start a
 * payment. Each line names the product, variant, person, instalment or club it pays for, with its
 * price, quantity and deposit or part-pay flags.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    /// <summary>
    /// One order line. OrderItemTypeID: 1 club or activity, 2 dinner money, 3 product.
    /// </summary>
    public class BRANELOROrderItemDTO
    {
        public int OrderItemTypeID { get; set; }
        public decimal OrderItemPrice { get; set; }
        public int OrderItemQuantity { get; set; }
        public int ProductID { get; set; }
        public int PersonID { get; set; }
        public int ProductVariantID { get; set; }
        public int PaymentInstalmentID { get; set; }
        public int RunningBalanceClubID { get; set; }
        public bool IsDeposit { get; set; }
        public bool IsPartPay { get; set; }
    }
}
