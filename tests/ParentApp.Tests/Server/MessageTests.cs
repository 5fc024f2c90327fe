/*
 * Exercises messaging, announcements and push-device registration against an in-process school
 * server. Each test starts its own signed-in server through SchoolServerApp and disposes it with
 * await using, so no change reaches another test. Calls go through the app's data-service
 * interfaces, and the device test also reads the server's stored rows directly.
 */
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.Framework.Device;

namespace ParentApp.Tests.Server;

/// <summary>Messages, announcements and devices, through the app's data services.</summary>
public class MessageTests
{
    [Fact]
    public async Task AReadMessageAndAReplyShowInTheConversation()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var people = app.Get<IPersonDataServices>();
        var teachers = await app.Get<IUserDataServices>().GetTeachersForStudentAsync();

        // The assertion below expects the conversation with recipient 302 to show no unread
        // messages after this call and the reply.
        await people.BulkUpdateMessageStatusAsync(new[] { 3003 });
        await people.SendMessageAsync(302, "He will bring it on Monday.");
        // Single throws if the server returns no conversation, or more than one, for recipient
        // 302.
        var english = (await people.FindConversations()).Conversations.Single(c => c.RecipientID == 302);

        Assert.Contains(teachers, t => t.TeacherName == "Ms A Rahman");
        Assert.Equal((0, "He will bring it on Monday."), (english.UnreadCount, english.LastMessage));
    }

    [Fact]
    public async Task AnnouncementsForTheYearGroupCanBeRemoved()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var announcements = app.Get<IAnnouncementDataServices>();
        var before = await announcements.GetAnnouncementsAsync();

        await announcements.RemoveAsync(2001);
        var after = await announcements.GetAnnouncementsAsync();

        // The list read before the removal fixes the order the server returns, and the later list
        // must keep that order with only the removed announcement gone.
        Assert.Equal(new[] { 2001, 2002, 2004 }, before.Announcements.Select(a => a.AnnouncementID));
        Assert.All(before.Announcements, a => Assert.Equal("Hollybrook Academy", a.From));
        Assert.Equal(new[] { 2002, 2004 }, after.Announcements.Select(a => a.AnnouncementID));
    }

    [Fact]
    public async Task ADeviceIsRegisteredAndDeregistered()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var devices = app.Get<IDeviceDataServices>();
        var account = app.Get<ParentApp.Core.Contracts.Environment.IAccountStore>().GetSelectedAccount();

        await devices.RegisterDeviceAsync(new RegisterDeviceRequest { UniqueDeviceID = "phone-1", DeviceToken = "push-1", DeviceType = "Android", UserID = 5101 }, account);
        // Counted between the two calls against the server's stored rows rather than the service's
        // answer, so exactly one row must exist for the device.
        var registered = app.Data.Rows("Devices").Count(d => d["UniqueDeviceID"]!.GetValue<string>() == "phone-1");
        await devices.DeregisterDeviceAsync(new DeregisterDeviceRequest { UniqueDeviceID = "phone-1", UserID = 5101 }, account);

        Assert.Equal(1, registered);
        Assert.DoesNotContain(app.Data.Rows("Devices"), d => d["UniqueDeviceID"]!.GetValue<string>() == "phone-1");
    }
}
