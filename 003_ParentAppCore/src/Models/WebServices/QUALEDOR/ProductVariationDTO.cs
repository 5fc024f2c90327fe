/*
 * Describes one variation of a product, with its own code, maximum quantity, price and group, plus
 * a ready-made price label.
 */
using Newtonsoft.Json;

namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class ProductVariationDTO
    {
        public int ProductVariationID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }

        /// <summary>
        /// Maximum purchasable quantity of the variation can have
        /// </summary>
        public int Quantity { get; set; }
        public decimal Price { get; set; }
        public bool HasOrder { get; set; }

        public int GroupID { get; set; }
        public string GroupName { get; set; }

        /// <summary>
        /// Formats the price with two decimals, so Name "Large" and Price 4.5 give "Large - £4.50";
        /// the decimal separator follows the current culture.
        /// </summary>
        public string PriceDescription => $"{Name} - £{Price:F2}";

        /// <summary>
        /// Any code that turns a variation into a string gets the price label instead of the type
        /// name.
        /// </summary>
        public override string ToString()
        {
            return PriceDescription;
        }
    }
}
