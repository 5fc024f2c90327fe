namespace ParentApp.Core.Models.WebServices.QUALEDOR.Payments;

/// <summary>
/// The variations of one product, for example its sizes, each with its price and quantity left.
/// </summary>
public class ProductVariationsDTO
{
    public List<ProductVariationDTO> ProductVariations { get; set; }
}
