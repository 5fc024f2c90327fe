/*
 * Registers and deregisters a device with the back end by posting the given request to a fixed
 * route. Each call is authorised by the service token from the context of the chosen account. The
 * two methods are independent, and each resolves its own context before posting.
 */
using System.Threading.Tasks;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Framework.Device;

namespace ParentApp.Core.DataServices.Framework;

public class DeviceDataServices(IServiceExecutor serviceExecutor, IDataServiceContextProvider contextProvider) : IDeviceDataServices
{
    #region Public Methods

    /// <inheritdoc />
    public async Task RegisterDeviceAsync(RegisterDeviceRequest device, QUALEDORAccount account)
    {
        // The context is resolved first because the post needs its service token.
        var context = await contextProvider.GetContextAsync(account);
        await serviceExecutor.PostAsync("api/v1/devices/register", device, context.ServiceToken);
    }

    /// <inheritdoc />
    public async Task DeregisterDeviceAsync(DeregisterDeviceRequest device, QUALEDORAccount account)
    {
        var context = await contextProvider.GetContextAsync(account);
        await serviceExecutor.PostAsync("api/v1/devices/deregister", device, context.ServiceToken);
    }

    #endregion Public Methods
}
