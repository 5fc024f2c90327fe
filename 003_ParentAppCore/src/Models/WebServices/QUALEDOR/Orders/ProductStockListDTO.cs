/*
 * Stock left, as two lists: one per product and one per product variation.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    public class ProductStockListDTO
    {
        public List<ProductStockDTO> ProductStockItems { get; set; }
        public List<ProductStockDTO> ProductVariationStockItems { get; set; }
    }
}
