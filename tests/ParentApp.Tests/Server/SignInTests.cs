/*
 * Covers sign-in as the app performs it: starting sign-in, choosing a profile when the account has
 * more than one, completing it, rejecting a wrong password, and changing the password.
 */
using ParentApp.Core.Contracts.DataServices.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Tests.Server;

public class SignInTests
{
    [Fact]
    public async Task SignInGivesTheProfilesAndTheChosenProfilesChildren()
    {
        await using var app = await SchoolServerApp.StartAsync();

        var context = await app.Environment.StartSignInAsync("sam.okafor@example.org", "Harbour-17");
        Assert.True(context.IsProfileSelectionRequired);
        // The two-profile account requires a choice, and the students and school read afterwards
        // belong to the chosen contact 5102.
        context.SetSelectedUser(context.AvailableContacts.First(c => c.UserID == 5102));
        await app.Environment.CompleteSignInAsync(context);

        Assert.Equal(new[] { "Maya", "Theo" }, app.Environment.SelectedUser!.UserDTO.Students.Select(s => s.FirstName));
        Assert.Equal("Hollybrook Academy", app.Environment.SelectedSchool!.SchoolDTO.SchoolName);
    }

    [Fact]
    public async Task SignInWithAWrongPasswordGivesNoProfile()
    {
        await using var app = await SchoolServerApp.StartAsync();

        // The password differs from the right one only in letter case, and sign-in is expected to
        // throw.
        await Assert.ThrowsAnyAsync<Exception>(() => app.Environment.StartSignInAsync("jane.hughes@example.org", "bluebell-42"));
    }

    [Fact]
    public async Task ChangingThePasswordNeedsTheCurrentOneAndTheNewOneSignsIn()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var users = app.Get<IUserDataService>();

        Assert.Equal(ChangePasswordResult.CurrentPasswordInvalid, await users.ChangePasswordAsync("Bluebell-41", "Snowdrop-9"));
        Assert.Equal(ChangePasswordResult.Success, await users.ChangePasswordAsync("Bluebell-42", "Snowdrop-9"));

        // Signing in again with the new password must still reach the account's single contact.
        var context = await app.Environment.StartSignInAsync("jane.hughes@example.org", "Snowdrop-9");
        Assert.Equal(5101, Assert.Single(context.AvailableContacts).UserID);
    }
}
