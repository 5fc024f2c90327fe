/*
 * Runs each account job end to end. TestPhone signs a parent in. The test then taps and types on
 * the phone's screen and reads its text dump. It checks both what the screen shows and the rows
 * the school server holds. Services come from the phone app for app state and from the server for
 * its data.
 */
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Models.WebServices.Authentication;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.PageModels.Settings;
using ParentApp.Tests.App;
using SchoolServer;

namespace ParentApp.Tests.Jobs;

/// <summary>
/// The account jobs (accounts, PIN, password, contact school, language and terms), each from the
/// My Child tab through the app's pages on the phone's screen, against the in-process school server.
/// </summary>
[Collection(Framework.FrameworkTestApp.Collection)]
public class AccountTests
{
    /// <summary>
    /// Screen works on text: taps name a visible label or image, and Show returns a dump such as
    /// "label \"...\"" lines under a "page ..." header.
    /// </summary>
    private static PhoneHost.PhoneScreen Screen => TestPhone.Phone.Screen;

    private static T Get<T>() where T : notnull => TestPhone.Phone.MauiApp.Services.GetRequiredService<T>();

    private static SchoolData Data => TestPhone.Server.Services.GetRequiredService<SchoolData>();

    /// <summary>
    /// Waits after each tap so the next target is looked for only once the screen has settled.
    /// </summary>
    private static void Tap(params string[] targets)
    {
        foreach (var target in targets)
        {
            Screen.Tap(target);
            Screen.Wait();
        }
    }

    /// <summary>
    /// The gear image opens the settings list, then the named item is tapped.
    /// </summary>
    private static void OpenSettings(string item) => Tap("gear_regular.png", item);

    [Fact]
    public void J02_J03_forgotten_password_and_sign_up_open_their_addresses()
    {
        TestPhone.SignIn();
        Tap("Olly Hughes", "Add another account", "Forgot your password?", "Sign up");

        // Notices records what the app asked the phone to do, so the test checks the address
        // without a browser opening.
        Assert.Contains("browser opens https://www.school-portal.example/Parent/ForgottenLogin", TestPhone.Notices);
        Assert.Contains("browser opens https://www.school-portal.example/Parent/SignUp.aspx", TestPhone.Notices);
    }

    [Fact]
    public void J07_forgot_PIN_signs_out_deregisters_the_device_and_shows_sign_in()
    {
        // The phone's push service has given a token, so signing in registers the device.
        Preferences.Default.Set("DeviceToken", "push-token-5101");
        TestPhone.SignIn();
        Get<IPinService>().SetPin("12345", UserType.Parent);
        // Confirms that sign-in registered the device, so the check at 645 shows the row was
        // removed rather than never made.
        Assert.Contains(Data.Rows("Devices"), d => d.Int("UserID") == 5101);
        // Init runs on the phone's dispatcher like UI work. The screen then offers the "Forgot
        // your PIN?" link tapped next.
        TestPhone.Phone.Dispatcher.Invoke(() => Get<IPageService>().Init());
        Screen.Wait();

        Tap("Forgot your PIN?");
        Assert.Contains("To reset your PIN you will be signed out", Screen.Show());
        Tap("OK");

        Assert.StartsWith("page LoginPage", Screen.Show());
        Assert.DoesNotContain(Data.Rows("Devices"), d => d.Int("UserID") == 5101);
        // Both the saved accounts and the server's device row are gone after the sign-out.
        Assert.Empty(Get<IAccountStore>().GetAccounts());
    }

    [Fact]
    public void J08_switching_to_a_child_of_another_profile_asks_to_clear_the_basket_then_to_change_profile()
    {
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17", contact: 1);
        var environment = Get<IAppEnvironment>();
        // A non-empty basket is what makes switching to the other profile's child first ask to
        // clear it.
        environment.ShoppingBasket.AddDinnerMoney(10m, environment.SelectedUser.SelectedStudent);

        // Tapping the selected child's name opens the child sheet, and the second name is the
        // child under another profile.
        Tap("Theo Okafor", "Maya Okafor");
        Assert.Contains("Changing school will clear your basket. Do you wish to continue?", Screen.Show());
        Tap("No");
        Assert.NotEmpty(environment.ShoppingBasket.BasketItems);

        Tap("Maya Okafor", "Yes");
        Assert.Empty(environment.ShoppingBasket.BasketItems);
        Assert.Contains("User profile will change to user 'Mr Sam Okafor', do you want to continue?", Screen.Show());
        // The basket stays cleared after this No, because it was cleared when the first question
        // was answered Yes. Only the user remains unchanged.
        Tap("No");
        Assert.Equal("Mr S Okafor", environment.SelectedUser.UserDTO.FullName);

        Tap("Maya Okafor", "Yes");
        Assert.Contains("label \"Maya Okafor\"", Screen.Show());
        Assert.Equal("Mr Sam Okafor", environment.SelectedUser.UserDTO.FullName);
    }

    [Fact]
    public void J08_a_child_under_several_other_profiles_asks_which_one_and_a_child_of_the_profile_switches_at_once()
    {
        // Ngozi's second profile (Ms N Okafor) has Theo; Maya is under her two other profiles.
        TestPhone.SignIn("ngozi.okafor@example.org", "Kestrel-56", contact: 1);

        // This child sits under more than one other profile, so a profile list is shown instead of
        // a yes/no question.
        Tap("Theo Okafor", "Maya Okafor");
        Assert.Contains("In order to view the profile of Maya Okafor, select the relevant profile.", Screen.Show());
        Tap("Ms Ngozi Okafor");
        Assert.Contains("label \"Maya Okafor\"", Screen.Show());
        Assert.Equal("Ms Ngozi Okafor", Get<IAppEnvironment>().SelectedUser.UserDTO.FullName);

        Tap("Maya Okafor");
        // The sheet marks the currently selected child with arrow_checked.
        Assert.Contains("label \"Maya Okafor\"\n    image arrow_checked.png", Screen.Show());
        // The other child is picked from the open sheet with no question, and the selected student
        // becomes 7003.
        Tap("Theo Okafor");
        Assert.Contains("label \"Theo Okafor\"", Screen.Show());
        Assert.Equal(7003, Get<IAppEnvironment>().SelectedUser.SelectedStudent.StudentDTO.StudentId);
    }

    [Fact]
    public void J09_another_account_added_from_the_child_sheet_is_signed_in_beside_the_first()
    {
        TestPhone.SignIn();
        // A PIN is set for the parent user type before the second account is added.
        Get<IPinService>().SetPin("12345", UserType.Parent);
        Tap("Olly Hughes", "Add another account");
        Screen.Type("Enter your email address", "sam.okafor@example.org");
        Screen.Type("Enter your password", "Harbour-17");
        // After signing in, the profile is chosen and confirmed before the home screen shows the
        // new account's child.
        Tap("Sign in", "Mr Sam Okafor", "Select Profile");

        Assert.Contains("label \"Maya Okafor\"", Screen.Show());
        var usernames = Get<IAccountStore>().GetAccounts().Select(a => a.Username).ToList();
        Assert.Contains("jane.hughes@example.org", usernames);
        Assert.Contains("sam.okafor@example.org", usernames);
    }

    [Fact]
    public void J10_accounts_lists_the_contacts_under_their_school_adds_an_account_through_sign_in_and_signs_out()
    {
        // Accounts other tests signed in are signed out first, so the phone holds only those added here.
        TestPhone.Phone.Dispatcher.Invoke(() => Get<IAppEnvironment>().ResetAsync()).GetAwaiter().GetResult();
        TestPhone.SignIn();
        Get<IPinService>().SetPin("12345", UserType.Parent);
        OpenSettings("Account Settings");

        var screen = Screen.Show();
        Assert.StartsWith("page AccountsPage", screen);
        Assert.Contains("label \"Hollybrook Academy\"", screen);
        // The selected account's contact shows as a chosen, disabled radio under its school
        // heading.
        Assert.Contains("radio (x) (disabled)\n    label \"Mrs Jane Hughes\"", screen);

        Tap("user_plus_regular.png");
        Assert.StartsWith("page LoginPage", Screen.Show());
        AddAccount("sam.okafor@example.org", "Harbour-17");
        Tap("Mr Sam Okafor", "Select Profile");

        // Signing out of the other account keeps the selected one.
        OpenSettings("Account Settings");
        // Opens the first account's row from the list and signs out of it, while the second
        // account stays selected.
        Tap("sam.okafor@example.org", "jane.hughes@example.org", "Sign out");
        Assert.Contains("You will be signed out of this account", Screen.Show());
        Tap("Yes");
        Assert.DoesNotContain("jane.hughes@example.org", Screen.Show());

        // Signing out of the selected account switches to the remaining one.
        Tap("user_plus_regular.png");
        AddAccount("jane.hughes@example.org", "Bluebell-42");
        OpenSettings("Account Settings");
        Tap("Sign out", "Yes");
        Assert.Contains("label \"Maya Okafor\"", Screen.Show());

        // Signing out of the last account starts again at sign-in.
        OpenSettings("Account Settings");
        Tap("Sign out", "Yes");
        Assert.StartsWith("page LoginPage", Screen.Show());
        Assert.Empty(Get<IAccountStore>().GetAccounts());
    }

    /// <summary>
    /// Fills in and submits the sign-in page. Choosing a profile afterwards is left to the caller.
    /// </summary>
    private static void AddAccount(string email, string password)
    {
        Screen.Type("Enter your email address", email);
        Screen.Type("Enter your password", password);
        Tap("Sign in");
    }

    [Fact]
    public void J11_change_PIN_asks_the_new_PIN_again_until_both_match()
    {
        TestPhone.SignIn();
        Get<IPinService>().SetPin("12345", UserType.Parent);
        OpenSettings("Privacy And Security");
        Tap("Change Pin");

        // The first entry is the PIN set above, then a new PIN 24680 and a confirmation 24681 that
        // differs.
        foreach (var pin in new[] { "12345", "24680", "24681" })
        {
            Screen.Type(null, pin);
            Screen.Wait();
        }
        Assert.Contains("The PINs do not match. Please try again.", Screen.Show());
        Tap("OK");
        Assert.Contains("Create a PIN", Screen.Show());
        // After the mismatch the app starts again at creating a PIN, so both entries must be given
        // again and must match.
        Screen.Type(null, "24680");
        Screen.Wait();
        Screen.Type(null, "24680");
        Screen.Wait();

        Assert.StartsWith("page PrivacySecurityPage", Screen.Show());
        Assert.Equal("24680", Get<IPinService>().GetPin(UserType.Parent));
    }

    [Fact]
    public void J12_change_password_needs_a_matching_confirmation_and_the_new_password_signs_in()
    {
        TestPhone.SignIn();
        OpenSettings("Privacy And Security");
        // The first tap opens the page and the second submits an empty form, which is refused.
        Tap("Change Password", "Change Password");
        Assert.Contains("The password could not be changed.", Screen.Show());
        Tap("OK");
        Screen.Type("Current password", "Bluebell-42");
        Tap("Change Password");
        Assert.Contains("The password could not be changed.", Screen.Show());
        Tap("OK");
        // Reads the server's stored password to prove the failed attempts changed nothing.
        Assert.Equal("Bluebell-42", Data.Account("jane.hughes@example.org")!.Str("Password"));

        Screen.Type("New password", "Snowdrop-9");
        Screen.Type("Confirm new password", "Snowdrop-8");
        Tap("Change Password");
        Assert.Contains("The new password and its confirmation do not match.", Screen.Show());
        Tap("OK");

        try
        {
            Screen.Type("Confirm new password", "Snowdrop-9");
            Tap("Change Password");
            Assert.Contains("Your password has been changed.", Screen.Show());
            Tap("OK");

            Assert.StartsWith("page PrivacySecurityPage", Screen.Show());
            Assert.Equal("Snowdrop-9", Data.Account("jane.hughes@example.org")!.Str("Password"));
        }
        finally
        {
            // The other tests sign Jane in with her first password.
            Data.Account("jane.hughes@example.org")!["Password"] = "Bluebell-42";
        }
    }

    [Fact]
    public void J60_contact_school_shows_its_details_opens_phone_and_email_and_sends_a_message()
    {
        TestPhone.SignIn();
        OpenSettings("School Contact Information");
        var screen = Screen.Show();
        Assert.Contains("Mill Lane, Hollybrook, Bristol BS9 4RT", screen);

        // The email and phone taps only record notices. The send tap with an empty subject is
        // refused.
        Tap("office@hollybrook.example", "0117 496 0123", "Stay Connected With Us");
        Assert.Contains("browser opens mailto:office@hollybrook.example", TestPhone.Notices);
        Assert.Contains("phone dials 0117 496 0123", TestPhone.Notices);
        Assert.Contains("Subject field can not be empty", Screen.Show());
        Tap("OK");
        Screen.Type("Subject", "Dentist on Friday");
        Tap("Stay Connected With Us");
        Assert.Contains("Message field can not be empty", Screen.Show());
        Tap("OK");
        Screen.Type("Write your message here...", "Olly leaves at 2pm on Friday for the dentist.");
        Tap("Stay Connected With Us");

        Assert.Contains("Your message has been sent to school.", Screen.Show());
        Tap("OK");
        // The message must reach the server's Messages rows under the signed-in contact.
        Assert.Contains(Data.Rows("Messages"), m => m.Int("ContactID") == 5101 && m.Str("Subject") == "Dentist on Friday");
    }

    [Fact]
    public void J66_the_chosen_communication_language_is_read_back_and_the_terms_are_shown()
    {
        TestPhone.SignIn();
        OpenSettings("Communication Language");
        Tap("English", "Cymraeg", "Done");
        // Leaving and reopening the page shows the value read back, not the one just tapped.
        Screen.Back();
        Screen.Wait();
        Tap("Communication Language");
        Assert.Contains("button \"Cymraeg\"", Screen.Show());
        // The asserts read the server's contact row, so they prove each choice was sent to the
        // server and not only shown. Choosing "Not Selected" stores -1.
        Assert.Equal(5, Data.Contact(5101).Int("PreferredLanguageID"));
        Tap("Cymraeg", "Not Selected", "Done");
        Assert.Equal(-1, Data.Contact(5101).Int("PreferredLanguageID"));

        Screen.Back();
        Screen.Wait();
        Tap("Terms and Conditions");
        var terms = Screen.Show();
        Assert.StartsWith("page TermsConditionsPage", terms);
        Assert.Contains("web page \"Hollybrook Academy parent app: terms and conditions", terms);
    }
}
