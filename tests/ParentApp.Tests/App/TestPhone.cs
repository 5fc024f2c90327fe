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
            app.Services.GetRequiredService<IConfiguration>()["AppFrameworkOptions:TermsAndConditionsAddress"] = SchoolServer.Program.GetAddress(server) + "/proxy/config/TermsAndConditionsContent";
            return app;
        }, typeof(MauiProgram).Assembly, Notices.Add);
        return (phone, server);
    });

    /// <summary>
    /// The phone, with MAUI's and the framework's statics pointed back at its app (the framework
    /// tests in this process point them at their own).
    /// </summary>
    public static Phone Phone
    {
        get
        {
            var phone = _started.Value.Phone;
            DispatcherProvider.SetCurrent(phone.Dispatcher);
            AppFramework.Core.Extensions.WelnelorServiceProvider.ServiceProvider = phone.MauiApp.Services;
            Application.Current = (Application)phone.MauiApp.Services.GetRequiredService<IApplication>();
            return phone;
        }
    }

    public static WebApplication Server => _started.Value.Server;

    /// <summary>
    /// Signs in through the app's environment as the sign-in page does (the first contact unless
    /// told), then shows the My Child tab, as a stored PIN lets the app do. Job tests start here.
    /// </summary>
    public static void SignIn(string email = "jane.hughes@example.org", string password = "Bluebell-42", int contact = 0)
    {
        var environment = Phone.MauiApp.Services.GetRequiredService<ParentApp.Core.Contracts.Environment.IAppEnvironment>();
        Phone.Dispatcher.Invoke(async () =>
        {
            var signIn = await environment.StartSignInAsync(email, password);
            signIn.SetSelectedUser(signIn.AvailableContacts.ElementAt(contact));
            await environment.CompleteSignInAsync(signIn);
            await Shell.Current.GoToAsync("//MyChild");
        }).GetAwaiter().GetResult();
        Phone.Screen.Wait();
    }

    /// <summary>What the phone did outside the app (browser, launcher, errors the app let escape).</summary>
    public static List<string> Notices { get; } = new();
}
