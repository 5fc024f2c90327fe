/*
 * Drives the parents' evening screens by typing commands into the shared phone's screen and
 * checking the text dump that comes back. Each test signs in, opens the evenings list and then
 * checks one of these: the listing, booking a free slot, the warning when no slot is free, quick
 * booking, cancelling, or messaging a teacher. Several tests end by tapping OK or Back, so no
 * dialog stays open on the app that the collection shares.
 */
using ParentApp.Tests.App;

namespace ParentApp.Tests.Jobs;

/// <summary>
/// Parents' evenings (J42-J45) on the phone's screen: Jane's Oliver (Year 8 evening, and a drop-in
/// whose slots are all taken), Sam's Maya (Year 10 evening) and Theo (a view-only evening).
/// </summary>
[Collection(Framework.FrameworkTestApp.Collection)]
public class ParentsEveningTests
{
    /// <summary>Runs the commands as typed on PhoneHost and returns what the screen then shows.</summary>
    static string Run(params string[] lines)
    {
        // The lines run in order with no pause between them. Callers add an explicit "wait"
        // wherever the app must settle before the next tap, as in "tap X", "wait".
        foreach (var line in lines)
        {
            TestPhone.Phone.Screen.Run(line);
        }
        // The screen is read once, after the last line. With no lines at all it is simply the
        // current screen, which the messaging check below relies on.
        return TestPhone.Phone.Screen.Show();
    }

    [Fact]
    public void The_childs_evenings_are_listed_and_one_opens_with_its_teachers()
    {
        TestPhone.SignIn();

        // The signed-in child's list must show both the evening that has free slots and the
        // drop-in whose slots are all taken.
        var list = Run("tap Parents' Evenings", "wait");
        Assert.Contains("Year 8 parents' evening", list);
        Assert.Contains("Year 8 PE drop-in", list);

        var evening = Run("tap Year 8 parents' evening", "wait");
        // The dump opens each page with "page <Name>", so this confirms that navigation reached
        // the bookings page and not only that some text appeared.
        Assert.Contains("page ParentsEveningBookingsPage", evening);
        Assert.Contains("Progress review with subject teachers.", evening);
        Assert.Contains("label \"Ms A Rahman\"", evening);
    }

    [Fact]
    public void A_free_slot_picked_for_a_teacher_is_booked()
    {
        TestPhone.SignIn();
        Run("tap Parents' Evenings", "wait", "tap Year 8 parents' evening", "wait");

        // Tapping a teacher lists that teacher's free slots as items, and 16:20 must be offered
        // before it can be picked.
        Assert.Contains("item \"16:20\"", Run("tap Mr D Price", "wait"));
        var booked = Run("tap 16:20", "wait");

        // The newline and eight-space indent follow how the dump nests the labels of one row. This
        // proves that subject, time and teacher sit together in a single booking row.
        Assert.Contains("label \"Maths\"\n        label \"16:20\"\n        label \"Mr D Price\"", booked);
    }

    [Fact]
    public void A_teacher_or_an_evening_with_no_free_slot_says_so()
    {
        TestPhone.SignIn();
        Run("tap Parents' Evenings", "wait", "tap Year 8 PE drop-in", "wait");

        // A teacher at the drop-in has no free slot, so the warning appears instead of a slot
        // list.
        Assert.Contains("No available time slot!!!", Run("tap Mr T Walsh", "wait"));
        Run("tap OK", "wait");
        // Quick booking from 16:00 on the same full evening must hit the same warning.
        Assert.Contains("No available time slot!!!", Run("tap Book All Now", "wait", "tap 16:00", "wait"));
        Run("tap OK", "wait");
    }

    [Fact]
    public void Quick_book_books_the_selected_teachers_from_the_arrival_time_and_nothing_when_none_is_selected()
    {
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17");
        Run("tap Parents' Evenings", "wait", "tap Year 10 parents' evening", "wait");

        var offered = Run("tap Book All Now", "wait", "tap 16:30", "wait");
        Assert.Contains("Confirm & Book", offered);
        // Every offered slot starts selected: a tap on each row leaves none selected, and confirming books nothing.
        var none = Run("tap Mr D Price", "tap Ms A Rahman", "tap Mme L Martin", "tap Confirm & Book", "wait");
        // The quick-book button is still there and the rows still show a 00:00 time, which proves
        // nothing was booked.
        Assert.Contains("Book All Now", none);
        Assert.Contains("label \"Mme L Martin\"", none);
        Assert.Contains("label \"00:00\"", none);

        var booked = Run("tap Book All Now", "wait", "tap 16:30", "wait", "tap Confirm & Book", "wait");
        // English at 16:40 shows that slots are picked from the 16:30 arrival time onward, not at
        // it.
        Assert.Contains("label \"English\"\n        label \"16:40\"", booked);
        // With no 00:00 row and no quick-book button left, every selected teacher has a slot.
        Assert.DoesNotContain("00:00", booked);
        Assert.DoesNotContain("Book All Now", booked);
    }

    [Fact]
    public void A_booking_is_cancelled_and_its_slot_free_again_and_its_teacher_messaged_from_the_options()
    {
        TestPhone.SignIn();
        Run("tap Parents' Evenings", "wait", "tap Year 8 parents' evening", "wait");

        Assert.Contains("label \"Miss H Lee\"", Run("tap Miss H Lee", "wait", "tap Message to Teacher", "wait"));
        // Run with no commands just reads the current screen, here the conversation page.
        Assert.Contains("page MessagingPage", Run());
        Run("back", "wait");

        Assert.Contains("Are you sure about cancel meeting with Miss H Lee", Run("tap Miss H Lee", "wait", "tap Cancel Booking", "wait"));
        var cancelled = Run("tap Confirm", "wait");
        // The 17:00 time leaves the booking row, and the teacher's slot list then offers 17:00
        // again, so the slot was freed.
        Assert.DoesNotContain("label \"17:00\"", cancelled);
        Assert.Contains("item \"17:00\"", Run("tap Miss H Lee", "wait"));
        // Back closes the slot list without booking the slot again.
        Run("tap Back", "wait");
    }

    [Fact]
    public void A_teacher_of_a_view_only_evening_is_messaged_from_the_row()
    {
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17");
        // The child is switched before the evenings are opened, because the view-only evening is
        // listed for the second child.
        Run("tap Maya Okafor", "wait", "tap Theo Okafor", "wait", "tap Parents' Evenings", "wait", "tap Year 7 settling-in evening", "wait");

        // On a view-only evening, tapping a teacher row goes straight to messaging instead of to a
        // slot list.
        var conversation = Run("tap Mrs C Dawson", "wait");

        Assert.Contains("page MessagingPage", conversation);
        Assert.Contains("Theo has not handed in his cells worksheet.", conversation);
    }
}
