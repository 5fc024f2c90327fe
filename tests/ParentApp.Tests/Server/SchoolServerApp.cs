using Microsoft.AspNetCore.Builder;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Extensions;
using ParentApp.Tests.Core;
using SchoolServer;

namespace ParentApp.Tests.Server;

/// <summary>
/// The stand-in school server started in-process on a free loopback port, and the app's own
/// services joined as UseParentAppCoreServices joins them, with the directory address set to it.
/// </summary>
public sealed class SchoolServerApp : IAsyncDisposable
{
    private SchoolServerApp(WebApplication server, IServiceProvider services)
    {
        Server = server;
        Services = services;
    }

    public WebApplication Server { get; }

    public SchoolData Data => Server.Services.GetRequiredService<SchoolData>();

    public IServiceProvider Services { get; }

    public IAppEnvironment Environment => Get<IAppEnvironment>();

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    public static async Task<SchoolServerApp> StartAsync()
    {
        // On the data's own week, so that the tests' dates stand as written.
        var server = await SchoolServer.Program.StartAsync(today: SchoolData.DataWeek);
        var services = new ServiceCollection()
            .AddSingleton<AppFramework.Core.Contracts.Persistence.IPersistenceService, MemoryPersistenceService>()
            .UseParentAppCoreServices(options => options.DirectoryServerAddress = SchoolServer.Program.GetAddress(server))
            .BuildServiceProvider();
        return new SchoolServerApp(server, services);
    }

    /// <summary>Starts the server and signs in as the app does, with the given profile (contact).</summary>
    public static async Task<SchoolServerApp> SignedInAsync(string email, string password, int profile = 0)
    {
        var app = await StartAsync();
        var context = await app.Environment.StartSignInAsync(email, password);
        context.SetSelectedUser(context.AvailableContacts.ElementAt(profile));
        await app.Environment.CompleteSignInAsync(context);
        return app;
    }

    public static Task<SchoolServerApp> JaneAsync() => SignedInAsync("jane.hughes@example.org", "Bluebell-42");

    public static Task<SchoolServerApp> SamAsync() => SignedInAsync("sam.okafor@example.org", "Harbour-17");

    public async ValueTask DisposeAsync() => await Server.DisposeAsync();
}
