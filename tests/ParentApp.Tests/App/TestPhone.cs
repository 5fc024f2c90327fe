using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using ParentApp.Core;
using PhoneHost;

namespace ParentApp.Tests.App;

/// <summary>
/// The app started once for the tests as the phone starts it (examples/PhoneHost's Phone: its main
/// thread, Essentials and window; one phone a process, as MAUI keeps them in statics), with the
/// stand-in school server started in-process on a free loopback port and the app's directory
/// address pointed at it.
/// </summary>
public static class TestPhone
{
    private static readonly Lazy<(Phone Phone, WebApplication Server)> _started = new(() =>
    {
        var server = SchoolServer.Program.StartAsync().GetAwaiter().GetResult();
        var folder = Directory.CreateTempSubdirectory("parentapp-phone").FullName;
        var phone = Phone.Start(folder, () =>
        {
            var app = MauiProgram.CreateMauiApp();
            // Read when the framework's options are first asked for, after the build.
            app.Services.GetRequiredService<IConfiguration>()["AppFrameworkOptions:DirectoryServerAddress"] = SchoolServer.Program.GetAddress(server);
            return app;
        }, typeof(MauiProgram).Assembly, Notices.Add);
        return (phone, server);
    });

    public static Phone Phone => _started.Value.Phone;

    public static WebApplication Server => _started.Value.Server;

    /// <summary>What the phone did outside the app (browser, launcher, errors the app let escape).</summary>
    public static List<string> Notices { get; } = new();
}
