/*
 * Checks page models on their main paths inside the real service container. Helpers run app code
 * on the phone's main thread through the dispatcher and then wait for the screen to settle. Tests
 * sign in through the environment's two-step sign-in instead of the login page, then restart the
 * shell or navigate by route, and assert on the screen dump and on the services. Every test starts
 * with Reset, so accounts and PINs left by earlier tests on the shared app cannot change the
 * outcome.
 */
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Models.WebServices.Authentication;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Tests.App;

namespace ParentApp.Tests.PageModels;

/// <summary>
/// Six page models, each on its main path, in the app as MauiProgram joins it
/// (TestPhone: the phone's part and the stand-in school server in-process), through its page on
/// the phone's screen.
/// </summary>
[Collection(Framework.FrameworkTestApp.Collection)]
public class PageModelTests
{
    private static PhoneHost.Phone Phone => TestPhone.Phone;

    private static T Get<T>() where T : notnull => Phone.MauiApp.Services.GetRequiredService<T>();

    /// <summary>Runs app code on the phone's main thread, waits for it and then for what it set off.</summary>
    private static void OnPhone(Func<Task> action)
    {
        // Task.Wait with a 30 s limit returns false on a timeout instead of throwing, so a stuck
        // action shows up as a later failed assertion. Screen.Wait then lets the work it set off
        // finish.
        Phone.Dispatcher.Invoke(action).Wait(TimeSpan.FromSeconds(30));
        Phone.Screen.Wait();
    }

    /// <summary>Starts from a phone with nothing stored, as after "Forgot PIN" (ResetAsync).</summary>
    private static void Reset() => OnPhone(() => Get<IAppEnvironment>().ResetAsync());

    private static void SignIn(string email, string password, int profile = 0) => OnPhone(async () =>
    {
        var environment = Get<IAppEnvironment>();
        // Sign-in is split in two: the first call returns the account's contacts, and the second
        // stores the account with the chosen contact.
        var context = await environment.StartSignInAsync(email, password);
        // The profile index picks among the contacts. The default 0 takes the first one.
        context.SetSelectedUser(context.AvailableContacts.ElementAt(profile));
        await environment.CompleteSignInAsync(context);
    });

    /// <summary>The app started again: the page service puts a new shell up, which shows Splash.</summary>
    private static void Restart() => OnPhone(() =>
    {
        // Init is synchronous, so a completed task is returned to fit the action's signature.
        Get<IPageService>().Init();
        return Task.CompletedTask;
    });

    /// <summary>
    /// Navigates by route name, so a test reaches a page without tapping through menus.
    /// </summary>
    private static void Open(string route) => OnPhone(() => Get<IPageService>().NavigateToAsync(route));

    [Fact]
    public void Splash_without_a_stored_account_opens_sign_in()
    {
        Reset();

        Restart();

        // StartsWith checks the page the dump shows now, not just any text on it.
        Assert.StartsWith("page LoginPage", Phone.Screen.Show());
    }

    [Fact]
    public void Splash_with_a_stored_account_restores_it_and_asks_for_the_PIN()
    {
        Reset();
        SignIn("jane.hughes@example.org", "Bluebell-42");

        Restart();

        Assert.StartsWith("page EnterPinPage", Phone.Screen.Show());
        // The restored account becomes the selected user before the PIN is entered.
        Assert.Equal("Mrs Jane Hughes", Get<IAppEnvironment>().SelectedUser.UserDTO.FullName);
    }

    [Fact]
    public void Tapping_a_contact_of_another_account_switches_to_it()
    {
        Reset();
        SignIn("sam.okafor@example.org", "Harbour-17");
        // Two sign-ins leave both accounts stored, with the later one selected.
        SignIn("jane.hughes@example.org", "Bluebell-42");
        Open("Accounts");

        // The other account's contacts show once its header is tapped open.
        Phone.Screen.Tap("sam.okafor@example.org");
        // Tapping a contact of the other account makes it the selected user and opens My Child.
        Phone.Screen.Tap("Mr Sam Okafor");
        Phone.Screen.Wait();

        Assert.Equal("Mr Sam Okafor", Get<IAppEnvironment>().SelectedUser.UserDTO.FullName);
        Assert.StartsWith("page MyChildPage", Phone.Screen.Show());
    }

    [Fact]
    public void Change_PIN_with_a_wrong_current_PIN_says_so_and_keeps_the_PIN()
    {
        Reset();
        SignIn("jane.hughes@example.org", "Bluebell-42");
        // The PIN is set directly on the service, so the test skips the create-and-confirm
        // screens.
        Get<IPinService>().SetPin("12345", UserType.Parent);
        Open("ChangePin");

        // A wrong current PIN is entered on the Change PIN page.
        Phone.Screen.Type(null, "54321");
        Phone.Screen.Wait();

        Assert.Contains("The PIN is not correct. Please try again.", Phone.Screen.Show());
        Phone.Screen.Tap("OK");
        // The stored PIN is unchanged after the refusal.
        Assert.Equal("12345", Get<IPinService>().GetPin(UserType.Parent));
    }

    [Fact]
    public void Change_password_with_a_wrong_current_password_says_so()
    {
        Reset();
        SignIn("jane.hughes@example.org", "Bluebell-42");
        Open("ChangePassword");

        // The current password is one character off, while the new password and its confirmation
        // match, so only the current-password check can fail.
        Phone.Screen.Type("Current password", "Bluebell-41");
        Phone.Screen.Type("New password", "Snowdrop-9");
        Phone.Screen.Type("Confirm new password", "Snowdrop-9");
        Phone.Screen.Tap("Change Password");
        Phone.Screen.Wait();

        Assert.Contains("The current password is not correct.", Phone.Screen.Show());
        Phone.Screen.Tap("OK");
    }

    [Fact]
    public void Deleting_a_saved_card_removes_it()
    {
        Reset();
        SignIn("sam.okafor@example.org", "Harbour-17");
        Open("MyCards");
        // The second account's card is listed before the delete.
        Assert.Contains("**** **** **** 5454", Phone.Screen.Show());

        // The menu icon on the card row opens the sheet with Delete Card.
        Phone.Screen.Tap("ellipsis_vertical_regular_bg500.png");
        Phone.Screen.Tap("Delete Card");
        Phone.Screen.Wait();

        var screen = Phone.Screen.Show();
        Assert.DoesNotContain("5454", screen);
        // With the only card gone, the page shows its empty message.
        Assert.Contains("No cards available.", screen);
    }

    [Fact]
    public void Tapping_a_parents_evening_opens_its_bookings()
    {
        Reset();
        SignIn("jane.hughes@example.org", "Bluebell-42");
        Open("ParentsEvenings");

        Phone.Screen.Tap("Year 8 parents' evening");
        Phone.Screen.Wait();

        var screen = Phone.Screen.Show();
        // The tap on the evening must land on its bookings page, which shows the evening's
        // description.
        Assert.StartsWith("page ParentsEveningBookingsPage", screen);
        Assert.Contains("Progress review with subject teachers.", screen);
    }
}
