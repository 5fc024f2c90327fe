/*
 * Sets PINs for two user types through the IPinService that the framework registers, and checks
 * that each reads back its own PIN while a third type has none. Reading Shell first runs the
 * one-time set-up that builds the services.
 */
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Models.WebServices.Authentication;

namespace ParentApp.Tests.Framework;

[Collection(FrameworkTestApp.Collection)]
public class PinServiceTests
{
    [Fact]
    public void Each_user_type_keeps_its_own_pin()
    {
        _ = FrameworkTestApp.Shell;
        var pinService = FrameworkTestApp.Services.GetRequiredService<IPinService>();

        pinService.SetPin("12345", UserType.Parent);
        pinService.SetPin("54321", UserType.Staff);

        Assert.Equal("12345", pinService.GetPin(UserType.Parent));
        Assert.Equal("54321", pinService.GetPin(UserType.Staff));
        Assert.False(pinService.HasPin(UserType.Admin));
    }
}
