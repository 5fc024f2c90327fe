namespace ParentApp.Core.Models.WebServices.QUALEDOR.Orders
{
    /// <summary>
    /// The stock left of a product, or of one of its variations when ProductVariationID is set.
    /// </summary>
    public class ProductStockDTO
    {
        public int ProductID { get; set; }
        public int ProductVariationID { get; set; }
        public int AvailableQuantity { get; set; }
    }
}
