using ParentApp.Core;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Tests.App;

namespace ParentApp.Tests.Jobs;

/// <summary>
/// The start-up flow (J01, J04, J05, J06) driven on the phone's screen as a person does it.
/// </summary>
[Collection(Framework.FrameworkTestApp.Collection)]
public class StartupTests
{
    [Fact]
    public void Signing_in_picks_the_profile_creates_a_PIN_shows_My_Child_and_a_new_start_unlocks_with_the_PIN()
    {
        var screen = StartAsOnFirstRun();
        Assert.Contains("page LoginPage", ShowWhenItShows("page LoginPage"));

        screen.Type(AppResources.Login_Email_Placeholder, "sam.okafor@example.org");
        screen.Type(AppResources.Login_Password_Placeholder, "Harbour-17");
        screen.Tap(AppResources.Login_Sign_In);
        Assert.Contains("page SelectProfilePage", ShowWhenItShows("page SelectProfilePage"));

        screen.Tap("Mr Sam Okafor");
        screen.Tap("Select Profile");
        Assert.Contains(AppResources.Pin_Message_Create_Pin, ShowWhenItShows(AppResources.Pin_Message_Create_Pin));

        screen.Type(null, "24680");
        Assert.Contains(AppResources.Pin_Message_Confirm_Pin, ShowWhenItShows(AppResources.Pin_Message_Confirm_Pin));
        screen.Type(null, "24680");
        Assert.Contains("label \"Maya Okafor\"", ShowWhenItShows("label \"Maya Okafor\""));

        // The app starts again as the phone starts it: a new shell, its Splash, then the stored account asks for the PIN.
        TestPhone.Phone.Dispatcher.Invoke(() => TestPhone.Phone.MauiApp.Services.GetRequiredService<IPageService>().Init());
        Assert.Contains(AppResources.Pin_Message_Enter_Pin, ShowWhenItShows(AppResources.Pin_Message_Enter_Pin));
        screen.Type(null, "24680");
        Assert.Contains("page MyChildPage", ShowWhenItShows("page MyChildPage"));
    }

    [Fact]
    public void An_empty_email_and_a_wrong_password_show_their_messages()
    {
        var screen = StartAsOnFirstRun();

        screen.Tap(AppResources.Login_Sign_In);
        Assert.Contains(AppResources.Login_Enter_Email_Message, ShowWhenItShows(AppResources.Login_Enter_Email_Message));
        screen.Tap(AppResources.Ok_Option);
        screen.Wait();

        screen.Type(AppResources.Login_Email_Placeholder, "sam.okafor@example.org");
        screen.Type(AppResources.Login_Password_Placeholder, "Harbour-18");
        screen.Tap(AppResources.Login_Sign_In);
        var shown = ShowWhenItShows(AppResources.Login_Invalid);
        Assert.Contains(AppResources.Login_Invalid, shown);
        Assert.Contains("page LoginPage", shown);
        screen.Tap(AppResources.Ok_Option);
        screen.Wait();
    }

    /// <summary>
    /// Brings the shared app back to its first run as "Forgot your PIN?" does: the app is reset
    /// (accounts and PIN cleared) and its shell made again, which starts at Splash.
    /// </summary>
    private static PhoneHost.PhoneScreen StartAsOnFirstRun()
    {
        var services = TestPhone.Phone.MauiApp.Services;
        TestPhone.Phone.Dispatcher.Invoke(async () =>
        {
            await services.GetRequiredService<IAppEnvironment>().ResetAsync();
            services.GetRequiredService<IPageService>().Init();
        }).GetAwaiter().GetResult();
        return TestPhone.Phone.Screen;
    }

    /// <summary>
    /// What the screen shows once it shows <paramref name="text"/> (or after 15 s): Wait comes back
    /// when the main thread is quiet, which can be while the app's web calls still run on other
    /// threads (the service executor's awaits do not come back to it), so a person looks again.
    /// </summary>
    private static string ShowWhenItShows(string text)
    {
        var screen = TestPhone.Phone.Screen;
        screen.Wait();
        var shown = screen.Show();
        for (var look = 0; look < 60 && !shown.Contains(text); look++)
        {
            Thread.Sleep(250);
            screen.Wait();
            shown = screen.Show();
        }
        return shown;
    }
}
