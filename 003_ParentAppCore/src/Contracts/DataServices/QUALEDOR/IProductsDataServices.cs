/*
 * Fetches the product catalogue, a product image as raw bytes, and a product's variations for an
 * optional student.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.QUALEDOR
{
    public interface IProductsDataServices
    {
		Task<ProductCatalogue> FindProductCatalogue(QUALEDORAccount account = null);

		Task<byte[]> GetProductImageAsync(int productId, QUALEDORAccount account = null);

		Task<ProductVariationsDTO> GetProductVariations(int productId, int studentId = -1, QUALEDORAccount account = null);
	}
}
