using ParentApp.Core;
using PhoneHost;

// Starts the app as a phone would and lets a person use it from the terminal:
//   dotnet run --project examples/PhoneHost -- <folder>
// <folder> keeps what the phone stores between starts (preferences, secure storage, app data).
if (args.Length != 1)
{
    Console.Error.WriteLine("usage: PhoneHost <folder>");
    return 2;
}

var phone = Phone.Start(args[0], MauiProgram.CreateMauiApp, typeof(MauiProgram).Assembly, Console.WriteLine);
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
