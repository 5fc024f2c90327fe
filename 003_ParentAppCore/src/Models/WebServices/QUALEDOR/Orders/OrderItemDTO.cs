/*
 * One line of a past order, matched to its OrderDTO by OrderID inside UserOrdersDTO.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    public class OrderItemDTO
    {
        public int OrderID { get; set; }
        public string OrderItemDescription { get; set; }
        public int OrderItemQuantity { get; set; }
        public decimal OrderItemPrice { get; set; }
    }
}
