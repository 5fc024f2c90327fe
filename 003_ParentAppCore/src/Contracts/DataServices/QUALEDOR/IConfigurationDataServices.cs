/*
 * Retrieves school configurations, page definitions and options for an optional account, each as
 * an asynchronously fetched collection.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.Configuration;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.QUALEDOR
{
    public interface IConfigurationDataServices
    {
		Task<ICollection<QUALEDORConfiguration>> GetSchoolConfigurationsAsync(QUALEDORAccount account = null);
		Task<ICollection<QUALEDORPageDTO>> GetPagesAsync(QUALEDORAccount account = null);
		Task<ICollection<OptionDTO>> GetOptionsAsync(QUALEDORAccount account = null);
	}
}
