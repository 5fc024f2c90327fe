/*
 * Receives one JSON response holding two result sets. The one keyed "Table" becomes the categories
 * and the one keyed "Table1" becomes the products.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class ProductsWithCategoriesDTO
    {
        [JsonProperty("Table")]
        public ICollection<ProductCategoryDTO> ProductCategories { get; set; }

        [JsonProperty("Table1")]
        public ICollection<ProductDTO> Products { get; set; }
    }
}
