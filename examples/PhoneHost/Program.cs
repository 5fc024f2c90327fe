using System.Reflection;
using PhoneHost;

// Starts the app as a phone would and lets a person use it from the terminal:
//   dotnet run --project examples/PhoneHost -- <folder>
// <folder> keeps what the phone stores between starts (preferences, secure storage, app data).
if (args.Length != 1)
{
    Console.Error.WriteLine("usage: PhoneHost <folder>");
    return 2;
}

var mauiProgram = AppMauiProgram();
if (mauiProgram is null)
{
    Console.Error.WriteLine("ParentApp.Core.MauiProgram is not in the ParentApp build yet (issue 8 brings it in).");
    return 1;
}

var phone = Phone.Start(args[0], () => (MauiApp)mauiProgram.GetMethod("CreateMauiApp")!.Invoke(null, null)!,
    mauiProgram.Assembly, Console.WriteLine);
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

// TODO(issue 8): call ParentApp.Core.MauiProgram.CreateMauiApp directly once MauiProgram is in
// the ParentApp build; until then it is found by name.
static Type? AppMauiProgram() =>
    Assembly.Load("ParentApp").GetType("ParentApp.Core.MauiProgram");
