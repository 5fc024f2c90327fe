namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    /// <summary>
    /// All of a parent's orders and, apart, the lines of those orders, matched by OrderID.
    /// </summary>
    public class UserOrdersDTO
    {
        public List<OrderDTO> Orders { get; set; }
        public List<OrderItemDTO> OrderItems { get; set; }
    }
}
