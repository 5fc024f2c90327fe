/*
 * Holds only the product id of an ordered item.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    public class QUALEDORStockItemDTO
    {
        public int orderItemProductID { get; set; }
    }
}
