/*
 * Holds the store's products alongside the product categories they can be grouped by.
 */
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Core.Models.Store;

public class ProductCatalogue
{
	public List<QUALEDORProduct> Products { get; set; }
	public List<ProductCategoryDTO> ProductCategories { get; set; }
}
