/*
 * Runs the messaging jobs through the app on the shared test phone, driving it with text commands
 * and reading back a text dump of the screen. Do is the step primitive. Tab and every test use it.
 * Tab also brings the messages or announcements tab back to its list page, because an earlier test
 * can leave the tab on a deeper page. Some checks bypass the screen: Conversations reads the page
 * model behind the current page, and ServerMessages reads the rows the server stored, so tests can
 * confirm what a tap actually changed.
 */
using Microsoft.Extensions.DependencyInjection;
using ParentApp.Core.PageModels.Tabs.Messages;
using ParentApp.Tests.App;
using SchoolServer;

namespace ParentApp.Tests.Jobs;

/// <summary>
/// Jobs J49-J52 (conversations, a new message, reading and replying, announcements), run on the
/// phone as a person does, signed in as Jane (Oliver) unless told.
/// </summary>
[Collection(Framework.FrameworkTestApp.Collection)]
public class MessagesTests
{
    private static PhoneHost.PhoneScreen Screen => TestPhone.Phone.Screen;

    /// <summary>Runs the commands one after another, waiting for the app after each, and returns what the screen then shows.</summary>
    private static string Do(params string[] commands)
    {
        // A reply containing "nothing" fails the test at that exact command rather than at a
        // later, harder to explain assertion; with no commands the method only reads the screen.
        foreach (var command in commands)
        {
            Assert.DoesNotContain("nothing", Screen.Run(command));
            Screen.Wait();
        }
        return Screen.Show();
    }

    /// <summary>The tab, back at its first page.</summary>
    private static string Tab(string tab, string page)
    {
        var shown = Do("tab " + tab);
        // Each back goes through Do, so it is also waited for; the loop ends only once the dump's
        // first line names the wanted page.
        while (!shown.StartsWith("page " + page))
        {
            shown = Do("back");
        }
        return shown;
    }

    /// <summary>
    /// The cast assumes the current page is the conversations list, so callers use it only right
    /// after reaching that page; the binding context is read on the dispatcher, the UI thread.
    /// </summary>
    private static MessagesPageModel Conversations() =>
        TestPhone.Phone.Dispatcher.Invoke(() => (MessagesPageModel)Shell.Current.CurrentPage.BindingContext);

    /// <summary>
    /// Reads the server's stored message rows rather than the app's view, so a test can see whether
    /// an action reached the server.
    /// </summary>
    private static IEnumerable<System.Text.Json.Nodes.JsonObject> ServerMessages() =>
        TestPhone.Server.Services.GetRequiredService<SchoolData>().Rows("Messages");

    [Fact]
    public void J49_conversations_show_with_photos_and_the_school_logo_and_one_opens()
    {
        TestPhone.SignIn();
        var list = Tab("Messages", "MessagesPage");
        Assert.Contains("Ms A Rahman", list);
        Assert.Contains("School Office", list);
        Assert.Contains("Miss H Lee", list);

        var conversations = Conversations().ConversationPresentations;
        // The assertion covers every conversation, not just those shown in the dump, because
        // photos are not part of the text screen.
        Assert.All(conversations, c => Assert.NotNull(c.PersonPhoto));
        var logo = TestPhone.Phone.Dispatcher.Invoke(async () =>
        {
            // The conversation with RecipientID -1 and no published document is the one whose
            // photo must be the school logo; First throws if the list has none.
            var school = conversations.First(c => c.ConversationDTO.RecipientID == -1 && c.ConversationDTO.PublishedDocumentID == null);
            // The cast fails if that photo is any other ImageSource type, so the test also
            // requires the logo to arrive as a stream.
            using var stream = await ((StreamImageSource)school.PersonPhoto).Stream(CancellationToken.None);
            using var bytes = new MemoryStream();
            await stream.CopyToAsync(bytes);
            return bytes.ToArray();
        }).GetAwaiter().GetResult();
        // Byte-for-byte equality with the file in the server's files folder proves the app shows
        // the logo the server serves.
        Assert.Equal(File.ReadAllBytes(Path.Combine(SchoolServer.Routes.Files.Folder, "logo.png")), logo);

        var conversation = Do("tap Miss H Lee");
        Assert.Contains("page MessagingPage", conversation);
        Assert.Contains("Oliver was really kind to a new pupil this week.", conversation);
        Assert.Contains("Thank you, he was very pleased to hear it.", conversation);
        Do("back");
    }

    [Fact]
    public void J50_the_recipient_list_reopens_a_conversation_or_starts_one()
    {
        TestPhone.SignIn();
        Tab("Messages", "MessagesPage");
        // The plus icon is tapped by its image file name, which is how the screen dump labels icon
        // buttons.
        var recipients = Do("tap message_plus_regular.png");
        Assert.Contains("page RecipientPage", recipients);
        Assert.Contains("Mr D Price", recipients);
        Assert.Contains("Hollybrook Academy", recipients);

        // Tapping a recipient who already has a conversation reopens it, which is why its earlier
        // message shows.
        var reopened = Do("tap Ms A Rahman");
        Assert.Contains("page MessagingPage", reopened);
        Assert.Contains("Could you remind Oliver to bring his reading log on Monday, please?", reopened);

        Assert.StartsWith("page MessagesPage", Do("back"));
        var started = Do("tap message_plus_regular.png", "tap Mr D Price");
        Assert.Contains("label \"Mr D Price\"", started);
        // A recipient with no earlier conversation opens an empty thread headed by that name.
        Assert.Contains("list (0 items)", started);
        Do("back");
    }

    [Fact]
    public void J51_a_conversation_is_marked_read_a_reply_shows_and_an_empty_message_is_ignored()
    {
        TestPhone.SignIn();
        Tab("Messages", "MessagesPage");
        Do("tap Ms A Rahman");
        // Checked straight after opening, so the server must have marked message 3003 read by the
        // time Do's wait returns.
        Assert.True(ServerMessages().Single(m => m["MessageID"]!.GetValue<int>() == 3003)["IsRead"]!.GetValue<bool>());

        Screen.Type("Message", "   ");
        // Do with no commands just reads the screen: the whitespace-only text must not have
        // produced a sent message.
        Assert.DoesNotContain("\"Sent\"", Do());
        Screen.Type("Message", "He will bring it on Monday.");
        Screen.Wait();
        Assert.Contains("He will bring it on Monday.", Screen.Show());

        var list = Do("back");
        var english = Conversations().ConversationPresentations.Single(c => c.ConversationDTO.RecipientID == 302).ConversationDTO;
        // Comparing a tuple checks both values at once: opening the thread cleared its unread
        // count and the reply became its last message.
        Assert.Equal((0, "He will bring it on Monday."), (english.UnreadCount, english.LastMessage));
        Assert.Contains("He will bring it on Monday.", list);
    }

    [Fact]
    public void J51_messages_with_no_teacher_go_to_the_school_and_report_comments_open_the_report()
    {
        TestPhone.SignIn();
        Tab("Messages", "MessagesPage");
        Do("tap Friday 11 December is Christmas jumper day");
        Screen.Type("Message", "Oliver will be late on Friday.");
        Screen.Wait();
        Do("back", "tap message_plus_regular.png", "tap Hollybrook Academy");
        Screen.Type("Message", "Is there a uniform sale?");
        Screen.Wait();
        Assert.Contains("Is there a uniform sale?", Do("back"));
        // Exactly two rows with StaffID 300 and Mode 1 carry these two texts, one from the
        // announcement-style conversation and one from the school recipient, so both went to the
        // same staff entry.
        Assert.Equal(2, ServerMessages().Count(m => m["StaffID"]!.GetValue<int>() == 300 && m["Mode"]!.GetValue<int>() == 1
            && m["Message"]!.GetValue<string>() is "Oliver will be late on Friday." or "Is there a uniform sale?"));

        var report = Do("tap Thank you for the report");
        Assert.Contains("label \"Report comments\"", report);
        Assert.Contains("Oliver Hughes - Autumn 2026.pdf", report);
        Do("tap Open report");
        // Opening the report shows up only as a recorded notice ending with the report's file
        // name.
        Assert.Contains(TestPhone.Notices, n => n.EndsWith("autumn-2026.pdf"));
        Screen.Type("Message", "Could we talk about English?");
        Screen.Wait();
        // The stored subject is a fixed prefix followed by the conversation's label, and the row
        // carries the report's ID, so the reply stays linked to the report.
        Assert.Contains(ServerMessages(), m => m["ReportID"]?.GetValue<int>() == 1401 && m["Subject"]!.GetValue<string>() == "Report Comment for Report comments");
        Do("back");
    }

    [Fact]
    public void J51_a_message_attachment_opens()
    {
        // A second account is used because the attachment belongs to a conversation that account
        // has.
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17");
        Tab("Messages", "MessagesPage");
        Assert.Contains("revision-rota.pdf", Do("tap Mr P Novak"));
        Do("tap revision-rota.pdf");
        Assert.Contains(TestPhone.Notices, n => n.EndsWith("revision-rota.pdf"));
        Do("back");
    }

    [Fact]
    public void J52_an_announcement_opens_with_its_attachment_and_is_then_removed()
    {
        TestPhone.SignIn();
        var list = Tab("Announcements", "AnnouncementsPage");
        Assert.Contains("Christmas concert", list);
        Assert.Contains("Year 7 and 8 football fixtures", list);
        // The announcements list shows only some of the server's announcements, and this one must
        // stay out of the account's list.
        Assert.DoesNotContain("Year 10 mock exams", list);

        var announcement = Do("tap December newsletter");
        Assert.Contains("Our December newsletter is attached.", announcement);
        Do("tap View");
        Assert.Contains(TestPhone.Notices, n => n.EndsWith("newsletter-december.pdf"));

        // After it has been read and its attachment viewed, going back leaves the announcement out
        // of the list.
        Assert.DoesNotContain("December newsletter", Do("back"));
    }
}
