using System.Globalization;
using System.Text.RegularExpressions;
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

    /// <summary>
    /// A date of school.json (written in the week of <see cref="SchoolServer.SchoolData.DataWeek"/>) as the
    /// server, started on this clock, moved it: the dates that tests type, pick or look for.
    /// </summary>
    public static DateTime DataDate(int year, int month, int day) => SchoolServer.SchoolData.Move(new DateTime(year, month, day), DateTime.Today);

    /// <summary>
    /// Taps a day on the page's calendar (Sunday first: a month of six weeks with days of the months
    /// either side, or one week): its own "‹" or "›" to the day, then its cell, each counted among all
    /// that show the same text. Returns what the screen then shows.
    /// </summary>
    public static string TapCalendarDay(DateTime day)
    {
        var screen = Phone.Screen;
        string[] Run(string command)
        {
            Assert.StartsWith("tapped", screen.Run(command));
            screen.Wait();
            return screen.Show().Split('\n');
        }

        for (var lines = screen.Show().Split('\n'); ;)
        {
            // The n-th that shows the text of the line, counting down to it.
            string Nth(int line) => $"tap {lines[line].Split('"')[1]} #{lines.Take(line + 1).Count(shown => shown.EndsWith($" \"{lines[line].Split('"')[1]}\""))}";
            var label = Array.FindIndex(lines, line => Regex.IsMatch(line, "label \"\\w+, \\d{4}\"$"));
            var month = DateTime.ParseExact(lines[label].Split('"')[1], "MMMM, yyyy", CultureInfo.InvariantCulture);
            var sat = Array.FindIndex(lines, line => line.EndsWith("label \"Sat\""));
            var isMonth = lines[sat + 8].TrimStart().StartsWith("tappable \"");
            // A week is labelled with the month of its Sunday or of its Saturday.
            var first = isMonth ? month.AddDays(-(int)month.DayOfWeek)
                : new[] { 0, -1 }.Select(m => month.AddMonths(m).AddDays(int.Parse(lines[sat + 1].Split('"')[1]) - 1)).First(d => d.DayOfWeek == DayOfWeek.Sunday);
            if (isMonth ? month != new DateTime(day.Year, day.Month, 1) : day < first || day >= first.AddDays(7))
            {
                lines = Run(Nth(day > (isMonth ? month : first) ? label + 1 : label - 1));
                continue;
            }
            return string.Join('\n', Run(Nth(sat + 1 + (day - first).Days)));
        }
    }

    /// <summary>What the phone did outside the app (browser, launcher, errors the app let escape).</summary>
    public static List<string> Notices { get; } = new();
}
