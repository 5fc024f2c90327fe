/*
 * Runs the My Child tab's jobs on the shared phone. Tap asserts that each tap hit its target,
 * waits, and returns the screen dump. Open signs in and then taps a tile. PageModel reads the
 * current page's binding context on the UI thread for checks the text dump cannot make. CloseSheet
 * dismisses a bottom sheet so it does not cover the next test's page. SchoolSetting changes a
 * school configuration value on the server and puts it back when disposed; it must run before
 * signing in, because the app reads settings at sign-in.
 */
using AppFramework.Core.Contracts.AppServices;
using ParentApp.Core.PageModels.Tabs.MyChild;
using ParentApp.Core.PageModels.Tabs.MyChild.Attendance;
using ParentApp.Core.PageModels.Tabs.MyChild.ParentalConsent;
using ParentApp.Tests.App;
using PhoneHost;
using SchoolServer;

namespace ParentApp.Tests.Jobs;

/// <summary>
/// The My Child tab's jobs (J13-J29), run as a person does: signed in on the tab, a tile
/// tapped, then the page's own taps. Dates are school.json's, as the server moved them to this week.
/// </summary>
[Collection(Framework.FrameworkTestApp.Collection)]
public class MyChildTests
{
    private static PhoneScreen Screen => TestPhone.Phone.Screen;

    private static string Tap(string target)
    {
        // A reply not starting with "tapped" fails the test at that tap.
        Assert.StartsWith("tapped", Screen.Tap(target));
        Screen.Wait();
        return Screen.Show();
    }

    private static string Open(string tile)
    {
        // Each Open starts from a fresh sign-in, so a test does not depend on where the last one
        // left the tab.
        TestPhone.SignIn();
        return Tap(tile);
    }

    /// <summary>
    /// The cast fails if the current page's model is not T, so it is called only while that page is
    /// shown.
    /// </summary>
    private static T PageModel<T>() => TestPhone.Phone.Dispatcher.Invoke(() => (T)Shell.Current.CurrentPage.BindingContext);

    /// <summary>What a swipe down on the sheet does, so the next test finds the page uncovered.</summary>
    private static void CloseSheet() =>
        TestPhone.Phone.Dispatcher.Invoke(() => TestPhone.Phone.MauiApp.Services.GetRequiredService<IBottomSheetService>().DismissAsync());

    /// <summary>Changes a setting of the school on the server until disposed (the app reads it on signing in).</summary>
    private static IDisposable SchoolSetting(string key, string value)
    {
        // The school's settings object is edited in place on the server; the null-forgiving
        // operators assume school 4021 and its Configuration exist.
        var configuration = TestPhone.Server.Services.GetRequiredService<SchoolData>().School(4021)!["Configuration"]!.AsObject();
        // The old value is read as a string, so the key must already exist; a missing key throws
        // here.
        var old = configuration[key]!.GetValue<string>();
        configuration[key] = value;
        // Callers hold the result in a using declaration, so the old value comes back when the
        // test ends, even after a failed assertion.
        return new Restore(() => configuration[key] = old);
    }

    private sealed class Restore(Action restore) : IDisposable
    {
        public void Dispose() => restore();
    }

    [Fact]
    public void J13_home_shows_the_child_and_tiles_and_the_gear_opens_settings()
    {
        TestPhone.SignIn();
        var home = Screen.Show();

        Assert.Contains("\"Olly Hughes\"", home);
        Assert.Contains("\"Hollybrook Academy\"", home);
        Assert.Contains("\"Consents\"", home);
        // The photo is checked on the page model because images do not appear in the text dump.
        Assert.NotNull(PageModel<MyChildPageModel>().StudentPhoto);
        Assert.Contains("page SettingsHomePage", Tap("gear_regular.png"));
    }

    [Fact]
    public void J14_a_day_in_the_sheet_shows_its_lessons_and_moves_to_the_next_day()
    {
        var monday = TestPhone.DataDate(2026, 12, 14);
        TestPhone.SignIn();

        // Tapping a day opens the day sheet; its dump is kept for the assertions below.
        var sheet = TestPhone.TapCalendarDay(monday);
        var next = Tap("›");
        // The sheet is closed before any assertion, because a failing assertion would skip the
        // close and leave the page covered.
        CloseSheet();

        Assert.Contains($"\"{monday:dd MMMM, yyyy}\"", sheet);
        Assert.Contains("\"Registration\"", sheet);
        Assert.Contains($"\"{monday.AddDays(1):dd MMMM, yyyy}\"", next);
    }

    [Fact]
    public void J15_year_to_date_attendance_shows_the_figures_and_marks_the_days()
    {
        var page = Open("Attendance");

        Assert.Contains("\"Authorised absence\"", page);
        var late = TestPhone.DataDate(2026, 12, 3);
        // The late day must be among the calendar's marked days before its sheet is opened.
        Assert.Contains(PageModel<AttendancePageModel>().SpecialDays, day => day.EventDate.Date == late);
        var sheet = TestPhone.TapCalendarDay(late);
        CloseSheet();
        Assert.Contains($"\"{late:dd MMMM, yyyy}\"", sheet);
        Assert.Contains("\"Late\"", sheet);
    }

    [Fact]
    public void J16_a_days_timetable_shows_its_detention_and_its_details()
    {
        Open("Timetable");

        // The day's dump must list a detention before its session is tapped.
        Assert.Contains("\"Detention\"", TestPhone.TapCalendarDay(TestPhone.DataDate(2026, 12, 15)));
        var details = Tap("After school");
        Assert.Contains("page DetentionDetailsPage", details);
        Assert.Contains("\"Disrupting the lesson\"", details);
        Assert.Contains("\"Please collect Oliver at 15:40.\"", details);
    }

    [Fact]
    public void J17_behaviour_shows_events_points_and_an_events_details()
    {
        Assert.Contains("\"Excellent homework\"", Open("Behaviour"));
        Assert.Contains("\"Overall: 11\"", Tap("Points"));
        // Returns to the events list, which the points view replaced.
        Tap("Events");

        var details = Tap("Homework not handed in");
        Assert.Contains("\"Reading log missing.\"", details);
        Assert.Contains("\"Lunchtime catch-up\"", details);
    }

    [Fact]
    public void J18_exams_filter_by_date_and_a_result_opens()
    {
        var exams = Open("Exam");
        Assert.Contains("\"Upcoming\"", exams);
        // The dump puts the subject and exam title on consecutive lines, so the expected text
        // checks that they belong together.
        Assert.Contains("label \"Science\"\n  label \"Year 8 end of year exam\"", exams);
        Assert.Contains("\"Room: Sports hall\"\n  label \"Seat: A03\"", exams);

        var day = TestPhone.DataDate(2026, 12, 9);
        var filtered = TestPhone.TapCalendarDay(day);
        Assert.Contains($"\"{day:dd/MM/yyyy}\"", filtered);
        // Filtering by a day hides the upcoming heading; Clear brings it back.
        Assert.DoesNotContain("\"Upcoming\"", filtered);
        Assert.Contains("\"Upcoming\"", Tap("Clear"));
        Assert.Contains("label \"Maths\"\n        label \"End of unit test: number\"", Tap("Exam Results"));
        // The exam result is opened from its Internal label.
        var result = Tap("Internal");
        Assert.Contains("page ExamResultPage", result);
        Assert.Contains("\"38/50\"", result);
    }

    [Fact]
    public void J19_detentions_filter_by_date_and_open_details()
    {
        Assert.Contains("\"Lunchtime\"", Open("Detentions"));

        // A day with no lunchtime detention filters that row out.
        Assert.DoesNotContain("\"Lunchtime\"", TestPhone.TapCalendarDay(TestPhone.DataDate(2026, 12, 15)));
        Tap("Clear");
        var details = Tap("Lunchtime");
        Assert.Contains("page DetentionDetailsPage", details);
        Assert.Contains("\"Homework not handed in\"", details);
    }

    [Fact]
    public void J20_homework_details_open_its_file_and_its_link()
    {
        Open("Homework");
        Tap("Poem plan");
        Tap("poetry-planning-frame.pdf");
        // The phone's back returns from the first homework's details before the second is opened.
        Screen.Back();
        Screen.Wait();
        Tap("Negative numbers");
        Tap("https://www.mymaths.example/negative-numbers-2");

        // The file opens through the launcher, recorded as a notice ending in the file's path.
        Assert.Contains(TestPhone.Notices, notice => notice.StartsWith("launcher opens file") && notice.EndsWith("/poetry-planning-frame.pdf"));
        Assert.Contains("browser opens https://www.mymaths.example/negative-numbers-2", TestPhone.Notices);
    }

    [Fact]
    public void J21_office_assignments_list_and_open_details()
    {
        // Both settings are changed before Open signs in; with extended mode off and office
        // assignments on, the homework tile opens the office assignments page.
        using var notExtended = SchoolSetting("QUALEDORHomeworkModuleHomeworkModeIsExtended", "False");
        using var office = SchoolSetting("MCASoffice365OrGoogleAssignmentsEnabled", "True");

        Assert.Contains("page OfficeHomeworksPage", Open("Homework"));
        var details = Tap("Norman conquest timeline");
        Assert.Contains("page OfficeHomeworkDetailsPage", details);
        Assert.Contains("\"Put the ten events in order in the Word document.\"", details);
    }

    [Fact]
    public void J22_behaviour_homework_lists_the_homework_events()
    {
        // With only extended mode off, the homework tile lists behaviour homework events instead.
        using var notExtended = SchoolSetting("QUALEDORHomeworkModuleHomeworkModeIsExtended", "False");

        var page = Open("Homework");
        Assert.Contains("page BehaviourHomeworksPage", page);
        Assert.Contains("\"Castle model was outstanding.\"", page);
    }

    [Fact]
    public void J23_on_report_periods_and_a_days_marks()
    {
        // The third argument picks the account's second child, as contact does elsewhere.
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17", 1);
        Assert.Contains("\"Homework\"", Tap("On Report"));

        Assert.Contains("\"On time, good focus.\"", Tap("Punctuality to lessons"));
        Assert.Contains("\"Excellent.\"", TestPhone.TapCalendarDay(TestPhone.DataDate(2026, 12, 8)));
    }

    [Fact]
    public void J24_consents_are_given_revoked_and_revoked_all()
    {
        Open("Consents");
        // The local function reads the model again on each call, so it reflects the latest tap.
        bool LocalTrips() => PageModel<ParentalConsentsPageModel>().ParentalConsents.Single(c => c.Title == "Local trips").IsGranted;
        // The starting state is recorded, so the test works whether the consent begins granted or
        // not.
        var given = LocalTrips();

        Tap("Local trips");
        Assert.Equal(!given, LocalTrips());
        Tap("Local trips");
        Assert.Equal(given, LocalTrips());
        // Consent to all toggles between all granted and all revoked: if any consent is still not
        // granted, the first tap grants all, so the next tap revokes them all.
        if (PageModel<ParentalConsentsPageModel>().ParentalConsents.Any(c => !c.IsGranted))
        {
            Tap("Consent to all");
        }
        Tap("Consent to all");
        Assert.All(PageModel<ParentalConsentsPageModel>().ParentalConsents, c => Assert.False(c.IsGranted));
    }

    [Fact]
    public void J24_given_consents_stay_locked_unless_the_school_allows_revoking()
    {
        using var locked = SchoolSetting("QUALEDORAllowParentToParentalConsentEnabled", "False");
        Open("Consents");
        // With revoking turned off, this tap grants every consent, and after that none can be
        // revoked.
        Tap("Consent to all");

        // The tap is refused because the control is disabled; the raw Screen.Tap reply is read,
        // since the Tap helper would fail on it.
        Assert.EndsWith("it is not enabled", Screen.Tap("Photographs"));
        Assert.EndsWith("it is not enabled", Screen.Tap("Consent to all"));
        Assert.All(PageModel<ParentalConsentsPageModel>().ParentalConsents, c => Assert.True(c.IsGranted));
    }

    [Fact]
    public void J25_a_tapped_report_opens_its_document()
    {
        Open("Reports");
        Tap("Oliver Hughes - Summer 2026.pdf");

        Assert.Contains(TestPhone.Notices, notice => notice.StartsWith("launcher opens file") && notice.EndsWith("/summer-2026.pdf"));
    }

    [Fact]
    public void J26_a_report_comment_is_sent_and_leads_to_its_conversation_but_a_blank_one_is_not()
    {
        Open("Reports");
        Tap("Comment");

        // The comment box is typed into without a field name; whitespace alone leaves Send
        // disabled.
        Screen.Type(null, "   ");
        Assert.EndsWith("it is not enabled", Screen.Tap("Send"));
        Screen.Type(null, "Thank you, we read it together.");
        Assert.Contains("\"Thank you. Your comment has been sent to the School.\"", Tap("Send"));
        // View on the confirmation leads to the message thread holding the comment.
        var conversation = Tap("View");
        Assert.Contains("page MessagingPage", conversation);
        Assert.Contains("\"Thank you, we read it together.\"", conversation);
    }

    [Fact]
    public void J27_school_calendar_shows_a_days_events_and_the_colour_key()
    {
        Open("School Calendar");

        var day = TestPhone.TapCalendarDay(TestPhone.DataDate(2026, 12, 17));
        CloseSheet();
        // The info icon opens the colour key in a second sheet, closed before the assertions.
        var key = Tap("circle_info_regular.png");
        CloseSheet();
        Assert.Contains("\"18:00 Christmas concert\"", day);
        Assert.Contains("\"Day Color Codes\"", key);
    }

    [Fact]
    public void J28_options_list_and_an_option_opens_its_form()
    {
        Assert.Contains("\"4 January - 5 February 2027\"", Open("Options"));

        // Tapping an option opens its form as a web page at the option's address.
        Assert.Contains("web page https://options.hollybrook.example/2027", Tap("GCSE options 2027"));
    }

    [Fact]
    public void J29_teachers_tile_lists_the_childs_teachers_only()
    {
        var recipients = Open("Teachers");

        Assert.Contains("page RecipientPage", recipients);
        Assert.Contains("\"Mme L Martin\"", recipients);
        // The Teachers tile lists only this child's teachers, so a teacher known to the other
        // account is left out.
        Assert.DoesNotContain("\"Mr P Novak\"", recipients);
    }
}
