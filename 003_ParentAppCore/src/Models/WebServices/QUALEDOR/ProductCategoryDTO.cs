/*
 * Describes one product category, together with how many products it has, whether it is active and
 * whether it appears as a menu item.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR
{
    public class ProductCategoryDTO
    {
        public int ProductCategoryID { get; set; }
        public string ProductCategoryCode { get; set; }
        public string ProductCategoryName { get; set; }
        public bool IsActive { get; set; }

        public int ProductCount { get; set; }

        public bool IsMenuItem { get; set; }

        /// <summary>
        /// Joins the name and the count for display, so a category "Uniform" with ProductCount 4
        /// reads "Uniform (4)".
        /// </summary>
        public string CategoryTitle
        {
            get 
            {
                return $"{ProductCategoryName} ({ProductCount})";
            }
        }
    }
}
