namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    /// <summary>
    /// An order of the parent's, as listed in the order history. PaymentMethod is the method's
    /// name, for example "Card", "Transfer" or "PayPoint".
    /// </summary>
    public class OrderDTO
    {
        public int OrderID { get; set; }
        public string OrderNumber { get; set; }
        public string TransactionID { get; set; }
        public DateTime OrderDate { get; set; }
        public decimal OrderTotalAmount { get; set; }
        public string PaymentMethod { get; set; }
        public string OrderStateDescription { get; set; }

        /// <summary>
        /// The month the order was made in, for example "March 2024"; the order list is grouped by
        /// it.
        /// </summary>
        public string OrderDateFormatted => OrderDate.ToString("MMMM yyyy");
    }
}
