using ParentApp.Core;
using PhoneHost;

// Starts the app as a phone would and lets a person use it from the terminal:
//   dotnet run --project examples/PhoneHost -- <folder> [<school server address>]
// <folder> keeps what the phone stores between starts (preferences, secure storage, app data).
if (args.Length is < 1 or > 2)
{
    Console.Error.WriteLine("usage: PhoneHost <folder> [<school server address>]");
    return 2;
}

var phone = Phone.Start(args[0], () =>
{
    var app = MauiProgram.CreateMauiApp();
    if (args.Length == 2)
    {
        // The app's directory server and terms settings, pointed at another stand-in server on this machine.
        app.Services.GetRequiredService<Microsoft.Extensions.Configuration.IConfiguration>()["AppFrameworkOptions:DirectoryServerAddress"] = args[1];
        app.Services.GetRequiredService<Microsoft.Extensions.Configuration.IConfiguration>()["AppFrameworkOptions:TermsAndConditionsAddress"] = args[1] + "/proxy/config/TermsAndConditionsContent";
    }
    return app;
}, typeof(MauiProgram).Assembly, Console.WriteLine);
Console.WriteLine(PhoneScreen.Commands);

var echo = Console.IsInputRedirected;
while (Console.ReadLine() is { } line)
{
    if (echo)
    {
        Console.WriteLine("> " + line);
    }
    if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
    {
        break;
    }
    var output = phone.Screen.Run(line);
    if (output.Length > 0)
    {
        Console.WriteLine(output);
    }
}
phone.Quit();
return 0;
