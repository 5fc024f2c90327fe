/*
 * Contract for obtaining a string that identifies the current device.
 */
namespace ParentApp.Core.Contracts.AppServices
{
	public interface IDeviceService
	{
		string GetDeviceId();
	}
}
