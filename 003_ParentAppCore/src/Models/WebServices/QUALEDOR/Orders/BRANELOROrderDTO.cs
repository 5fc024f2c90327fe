namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    /// <summary>
    /// The order sent to start a payment. OrderDate is written as "yyyy-MM-dd HH:mm:ss".
    /// OrderItems is null when an existing order is paid directly.
    /// </summary>
    public class BRANELOROrderDTO
    {
        public int OrderID { get; set; }
        public string OrderNumber { get; set; }
        public int OrderedBy { get; set; }
        public decimal OrderTotalAmount { get; set; }
        public int OrderStateID { get; set; }
        public BRANELORPaymentMethodsDTO PaymentMethodID { get; set; }
        public BRANELORPaymentMethodsDTO NewPaymentMethodID { get; set; }
        public string OrderDate { get; set; }
        public BRANELOROrderCreatedViaDTO OrderCreatedVia { get; set; }
        public List<BRANELOROrderItemDTO> OrderItems { get; set; }
    }
}
