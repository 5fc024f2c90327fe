// Stand-in for the school's server (the QUALEDOR web services the parent app calls, and the
// directory, linked-school, password-hash and token services of its sign-in). The real server
// can't be had here. This one answers the same routes on 127.0.0.1 from the data in school.json:
// it checks passwords and tokens, answers from the data for the ids, dates and pages in the route,
// and every write changes the data in memory for the run (the file stays as shipped).
// Card payments are a billing service: the stand-in never takes one (see Routes/OrderRoutes.cs).
//
// Start: dotnet run --project stubs/SchoolServer -- --port 5080 [--data path/to/school.json] [--today 2026-12-14]

using System.Net;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using SchoolServer.Routes;

namespace SchoolServer;

public static class Program
{
    public const int DefaultPort = 5080;

    public static async Task Main(string[] args)
    {
        var configuration = new ConfigurationBuilder().AddCommandLine(args).Build();
        var port = int.TryParse(configuration["port"], out var p) ? p : DefaultPort;
        var app = Create(port, configuration["data"], DateTime.TryParse(configuration["today"], out var today) ? today : null);
        await app.StartAsync();
        Console.WriteLine($"School server (stand-in) listening on {GetAddress(app)}, data from {app.Services.GetRequiredService<SchoolData>().FilePath}");
        await app.WaitForShutdownAsync();
    }

    /// <summary>
    /// Builds the server on 127.0.0.1 and the given port (0 picks a free one) with the data file
    /// (school.json beside the program when null) and the server's day (the clock's when null), and
    /// starts it. Tests use this to run it in-process.
    /// </summary>
    public static async Task<WebApplication> StartAsync(int port = 0, string? dataFile = null, DateTime? today = null)
    {
        var app = Create(port, dataFile, today);
        await app.StartAsync();
        return app;
    }

    /// <summary>The address the started server listens on, e.g. http://127.0.0.1:5080</summary>
    public static string GetAddress(WebApplication app)
    {
        var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses;
        return addresses.First().TrimEnd('/');
    }

    public static WebApplication Create(int port, string? dataFile = null, DateTime? today = null)
    {
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.ClearProviders();
        builder.Logging.AddSimpleConsole();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));

        var data = SchoolData.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "school.json"), today);
        builder.Services.AddSingleton(data);
        Files.Folder = Path.Combine(Path.GetDirectoryName(data.FilePath)!, "files");

        var app = builder.Build();
        app.UseMiddleware<ServerMiddleware>();
        app.UseRouting();
        app.Use(Api.CheckToken);

        AuthenticationRoutes.Map(app);
        UserRoutes.Map(app);
        SchoolRoutes.Map(app);
        StudentRoutes.Map(app);
        PersonDetailsRoutes.Map(app);
        LookupRoutes.Map(app);
        MessageRoutes.Map(app);
        ParentsEveningRoutes.Map(app);
        ClubsTripsRoutes.Map(app);
        DinnerRoutes.Map(app);
        ProductRoutes.Map(app);
        PaymentRoutes.Map(app);
        OrderRoutes.Map(app);

        return app;
    }
}
