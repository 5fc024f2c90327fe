/*
 * Registers or deregisters a device from a request object; unlike most contracts here, the account
 * argument is required.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Framework.Device;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Framework
{
	public interface IDeviceDataServices
	{
		Task RegisterDeviceAsync(RegisterDeviceRequest device, QUALEDORAccount account);

		Task DeregisterDeviceAsync(DeregisterDeviceRequest device, QUALEDORAccount account);
	}
}
