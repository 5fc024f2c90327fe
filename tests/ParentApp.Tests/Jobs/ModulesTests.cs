/*
 * Runs the optional-module jobs on the shared phone through text commands, often checking or
 * changing the server's SchoolData directly through Data. Do runs and waits for each command.
 * NextFreeSession and NextSchoolDay work out dates from the server's clubs and calendar when they
 * are called, so tests never depend on a fixed day. DinnerWeekOf moves the dinner page to the week
 * that contains a given day. Several tests change server state (reservations, bookings, balances)
 * and then confirm the change there.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using ParentApp.Tests.App;
using SchoolServer;
using SchoolServer.Routes;

namespace ParentApp.Tests.Jobs;

/// <summary>
/// Jobs J30-J41 (clubs and trips, wraparound care, dinner, important documents, outstanding
/// payments), run on the phone as a person does, signed in as Jane (Oliver, Year 8).
/// </summary>
[Collection(Framework.FrameworkTestApp.Collection)]
public class ModulesTests
{
    /// <summary>
    /// Fetched from the server's service provider on each access; tests read and write its rows
    /// directly.
    /// </summary>
    private static SchoolData Data => TestPhone.Server.Services.GetRequiredService<SchoolData>();

    /// <summary>Runs the commands one after another, waiting for the app after each, and returns what the screen then shows.</summary>
    private static string Do(params string[] commands)
    {
        var screen = TestPhone.Phone.Screen;
        foreach (var command in commands)
        {
            // Fails at the command whose reply mentions "nothing", so the failing step is the one
            // reported.
            Assert.DoesNotContain("nothing", screen.Run(command));
            screen.Wait();
        }
        return screen.Show();
    }

    /// <summary>The first session of the club after today that Oliver has not booked.</summary>
    private static DateTime NextFreeSession(int clubId)
    {
        var club = Data.Get("Clubs", "ClubID", clubId);
        // Sessions are scanned in the order Sessions returns them; a day counts only if it is
        // strictly after today and Booking finds no booking for student 7001, and First throws
        // when no session qualifies.
        return ClubsTripsRoutes.Sessions(Data, club).Select(s => s.Date).First(day => day > DateTime.Today && ClubsTripsRoutes.Booking(Data, club, 7001, day) == null);
    }

    /// <summary>The first school day after today on the weekday: its meal can still be chosen.</summary>
    private static DateTime NextSchoolDay(DayOfWeek weekday)
    {
        var calendar = new SchoolCalendar(Data);
        // Starts from tomorrow, so today is never returned even when it matches; a matching
        // weekday that is not a school day is skipped for the same weekday a week later.
        var day = DateTime.Today.AddDays(1);
        while (day.DayOfWeek != weekday || !calendar.IsSchoolDay(day)) day = day.AddDays(1);
        return day;
    }

    /// <summary>Opens Dinner and goes a week at a time to the day's week; returns the day's label.</summary>
    private static string DinnerWeekOf(DateTime day)
    {
        // The label is the English weekday name followed by the two-digit day and month, formatted
        // with the invariant culture so it matches the page text whatever the machine's culture.
        var label = day.ToString("dddd dd/MM", CultureInfo.InvariantCulture);
        var screen = Do("tap Dinner");
        // At most four week moves are made; if the day is still not shown after them, the
        // assertion below fails.
        for (var week = 0; week < 4 && !screen.Contains(label); week++)
        {
            // The regex takes the date in the label on the line right after "Week Commencing" and
            // parses it as dd/MM/yyyy.
            var shown = DateTime.ParseExact(Regex.Match(screen, "label \"Week Commencing\"\n\\s*label \"([0-9/]+)\"").Groups[1].Value, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            // A day before the shown week start moves left; any other day moves right, since a day
            // inside the shown week would already have matched.
            screen = Do(day < shown ? "tap angle_left_regular.png" : "tap angle_right_regular.png");
        }
        Assert.Contains(label, screen);
        return label;
    }

    [Fact]
    public void J30_J31_clubs_open_their_details_and_a_waiting_list_place_is_left_and_taken_again()
    {
        TestPhone.SignIn();
        Assert.Contains("Chess club", Do("tap Clubs"));
        Assert.Contains("Training and fixtures", Do("tap Enrolled", "tap Football (Years 7 and 8)"));

        // Back returns to the club tabs before the waiting list tab is opened.
        var waiting = Do("back", "tap Waiting List", "tap Coding club");
        Assert.Contains("Please confirm you want to be removed from the waiting list for Coding club ?", waiting);
        // Answering No must leave the club on the waiting list.
        Assert.Contains("Coding club", Do("tap No"));
        // After Yes the club leaves the waiting list, and the list falls to its empty message.
        Assert.Contains("There are no clubs for this child at the moment.", Do("tap Coding club", "tap Yes"));

        // The club just left is now listed as available but full, so it can only be waitlisted
        // again.
        Assert.Contains("Full", Do("tap Available", "tap Coding club"));
        Assert.Contains("Coding club", Do("tap Add to waiting list", "tap Waiting List"));
    }

    [Fact]
    public void J31_a_paid_club_goes_to_the_basket_with_its_reservation_and_is_paid_at_the_office_and_a_trip_from_PayPoint()
    {
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17");
        var basket = Do("tap Clubs", "tap Drama club", "type Amount 10", "tap Add to Basket");
        Assert.Contains("page ShoppingBasketPage", basket);
        Assert.Contains("Drama club", basket);
        Assert.Contains("Reserved", basket);
        // The same club added for the other child holds its own place: removing it leaves Maya's.
        Do("back", "back", "tap Maya Okafor", "tap Theo Okafor", "tap Clubs", "tap Drama club", "type Amount 10", "tap Add to Basket", "tap Remove #2", "tap Yes");
        // Checked on the server: the reservation for student 7002 and club 404 survives removing
        // the second basket line.
        Assert.Contains(Data.Rows("ClubReservations"), r => r.Int("StudentID") == 7002 && r.Int("ClubID") == 404);
        // Offline Payment finishes checkout without card details.
        Assert.Contains("page OrderConfirmationPage", Do("tap Checkout", "tap Pay by Card", "tap Offline Payment", "tap Next"));
        // Signing in again before the check means the enrolled list is loaded fresh.
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17");
        Assert.Contains("Drama club", Do("tap Clubs", "tap Enrolled"));

        TestPhone.SignIn();
        var jane = Data.Account("jane.hughes@example.org")!;
        // Adds 28 to the account's PayPoint balance on the server before the trip is paid from
        // that balance below.
        jane["PayPointBalance"] = jane.Dec("PayPointBalance") + 28m;
        // The consent asked again after the phone's back closed it unanswered.
        Assert.Contains("I agree to my child going on this trip", Do("tap Trips", "tap Science Museum, London", "tap Add to Basket", "back", "tap Add to Basket"));
        Assert.Contains("page OrderConfirmationPage", Do("tap Give Consent", "tap Checkout", "tap Pay by Card", "tap PayPoint Balance", "tap Next"));
        TestPhone.SignIn();
        Assert.Contains("Science Museum, London", Do("tap Trips", "tap Enrolled"));
    }

    [Fact]
    public void J31_a_free_trip_enrols_only_with_consent()
    {
        TestPhone.SignIn();
        Assert.Contains("I agree to my child walking round the city", Do("tap Trips", "tap City walk", "tap Enrol now"));
        // Declining consent must not enrol.
        Assert.DoesNotContain("You have enrolled", Do("tap No"));

        Assert.Contains("You have enrolled to the club.", Do("tap Enrol now", "tap Give Consent"));
        // After enrolling, the trip is no longer among those still open to join.
        Assert.DoesNotContain("City walk", Do("tap OK"));
        Assert.Contains("City walk", Do("tap Enrolled"));
    }

    [Fact]
    public void J32_wraparound_care_opens_a_club_and_a_waiting_list_place_is_left()
    {
        // The contact argument chooses which child the test starts on; its meaning is set inside
        // SignIn.
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17", contact: 1);
        Assert.Contains("Breakfast session (BRK)", Do("tap Wraparound Care", "tap Enrolled", "tap Breakfast club"));

        Assert.Contains("Please confirm you want to be removed from the waiting list for After-school club ?",
            Do("back", "tap Waiting List", "tap After-school club"));
        Assert.Contains("There is no wraparound care for this child.", Do("tap Yes"));
    }

    [Fact]
    public void J33_booking_a_session_confirms_the_balance_it_creates()
    {
        TestPhone.SignIn();
        // Proceeding with no session selected must only warn.
        Assert.Contains("Please select at least one session to proceed", Do("tap Wraparound Care", "tap Enrolled", "tap After-school club", "tap Proceed"));

        // Worked out before the warning is dismissed; it only reads server data, so the order does
        // not matter.
        var day = NextFreeSession(422);
        Do("tap OK");
        TestPhone.TapCalendarDay(day);
        // Selecting a single session gives a balance of £6.00.
        Assert.Contains("This will create a balance of £6.00", Do("tap Proceed"));
        Do("tap OK");
        // The booking must exist on the server, not just be shown.
        Assert.NotNull(ClubsTripsRoutes.Booking(Data, Data.Get("Clubs", "ClubID", 422), 7001, day));
    }

    [Fact]
    public void J33_enrolling_without_the_money_tops_up_at_checkout()
    {
        TestPhone.SignIn();
        Assert.Contains("Please select at least one session to enrol", Do("tap Wraparound Care", "tap Breakfast club", "tap Enrol To Selected"));

        var day = NextFreeSession(421);
        Do("tap OK");
        TestPhone.TapCalendarDay(day);
        // The breakfast club session cannot be paid from the current balance, so enrolling asks
        // for a top-up.
        Assert.Contains("You do not have enough money in your balance", Do("tap Enrol To Selected"));
        var checkout = Do("tap Top Up");
        Assert.Contains("page CheckoutPage", checkout);
        Assert.Contains("£4.50", checkout);

        // The reserved session is held, not booked, until the top-up is paid; then it is booked without asking for more money.
        bool Booked() => Data.Rows("ClubSessionBookings").Any(s => s.Int("ClubID") == 421 && s.Int("StudentID") == 7001 && s.Date("Date") == day);
        Assert.False(Booked());
        // Done after a PayPoint payment must not bring back the funds warning.
        Assert.DoesNotContain("You do not have enough money", Do("tap Pay by Card", "tap PayPoint Balance", "tap Next", "tap Done"));
        Assert.True(Booked());
    }

    [Fact]
    public void J33_a_club_of_preferred_days_asks_consent_and_a_day()
    {
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17", contact: 1);
        Assert.Contains("I agree to my child staying in the late room", Do("tap Wraparound Care", "tap Late room (Year 7)", "tap Select Preferences"));
        // Declining consent closes the prompt without opening the preference sheet.
        Assert.DoesNotContain("sheet", Do("tap No"));

        // Consent given but no day picked gives a warning instead of saving.
        Assert.Contains("Please select preferred day", Do("tap Select Preferences", "tap Give Consent", "tap Done"));
        // The chosen days show together, separated by a comma.
        Assert.Contains("Monday, Wednesday", Do("tap OK", "tap Select Preferences", "tap Give Consent", "tap Monday", "tap Wednesday", "tap Done"));
    }

    [Fact]
    public void J34_a_top_up_needs_an_amount_of_the_minimum_and_goes_to_the_basket()
    {
        TestPhone.SignIn();
        // Add to Basket with the amount left empty gives the empty-amount message.
        Assert.Contains("Please enter top up amount.", Do("tap Wraparound Care", "tap Enrolled", "tap After-school club", "tap Top Up", "tap Add to Basket"));
        // Zero is treated the same as an empty amount.
        Assert.Contains("Please enter top up amount.", Do("tap OK", "type Amount 0", "tap Add to Basket"));
        // Amounts below one pound get their own message; amounts of a pound or more but under the
        // minimum get the £10.00 message next.
        Assert.Contains("less than a pound", Do("tap OK", "type Amount 0.5", "tap Add to Basket"));
        Assert.Contains("Please top up at least £10.00", Do("tap OK", "type Amount 5", "tap Add to Basket"));

        // Fifteen is above the £10.00 minimum, so it goes to the basket.
        var basket = Do("tap OK", "type Amount 15", "tap Add to Basket");
        Assert.Contains("page ShoppingBasketPage", basket);
        Assert.Contains("After-school club", basket);

        // Maya has no sessions or money in the breakfast club yet.
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17");
        Assert.Contains("Please top up at least £10.00", Do("tap Wraparound Care", "tap Breakfast club", "tap Top Up", "type Amount 5", "tap Add to Basket"));
        Do("tap OK");
    }

    [Fact]
    public void J35_dinner_shows_the_menu_week_history_and_payments_with_dates_in_order()
    {
        TestPhone.SignIn();
        // DataDate turns the data file's date into the day the server moved it to, so the menu for
        // that week is found.
        DinnerWeekOf(TestPhone.DataDate(2026, 12, 15));
        // Reads the screen again, without commands, after DinnerWeekOf has reached the week.
        Assert.Contains("Chicken curry, Chocolate sponge", Do());
        // The weeks start at this one (the server's today); the next one shown holds no choices yet.
        Assert.DoesNotContain("Chicken curry, Chocolate sponge", Do("tap angle_right_regular.png"));
        Assert.Contains("Chicken curry, Chocolate sponge", Do("tap angle_left_regular.png"));

        // The dump lists a row's date, meal type, dishes and price on consecutive lines with
        // six-space indents, so the expected text pins their order.
        Assert.Contains($"\"{TestPhone.DataDate(2026, 12, 11):dd/MM/yyyy}\"\n      label \"Hot meal\"\n      label \"Fish and chips, Seasonal vegetables, Fresh fruit\"\n      label \"£2.60\"", Do("tap Ordered"));
        // The start-date button shows the date fifteen days back; the test taps it and picks
        // tomorrow, which is later than the end date.
        Assert.Contains("Start date cannot be greater than the end date", Do($"tap {DateTime.Today.AddDays(-15).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}",
            $"pick {DateTime.Today.AddDays(1):yyyy-MM-dd}", "tap OK"));
        var paid = TestPhone.DataDate(2026, 11, 30);
        // Picking the payment's own date as the start keeps that payment inside the range, so its
        // date, method and amount rows show in order.
        Assert.Contains($"\"{paid:dd/MM/yyyy}\"\n      label \"Card\"\n      label \"£20.00\"", Do("tap OK", "tap Payments",
            $"tap {DateTime.Today.AddDays(-15).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}", $"pick {paid:yyyy-MM-dd}", "tap OK"));
    }

    [Fact]
    public void J36_a_meal_is_chosen_with_its_food_details_and_cancelled()
    {
        TestPhone.SignIn();
        var thursday = DinnerWeekOf(NextSchoolDay(DayOfWeek.Thursday));
        // The info popup lists the allergens of the chosen hot meal.
        Assert.Contains("Contains gluten, sulphites", Do($"tap {thursday}", "tap Hot meal", "tap Info"));
        // The popup is closed directly: the most recently opened Syncfusion popup is dismissed on
        // the UI thread.
        TestPhone.Phone.Dispatcher.Invoke(() => Syncfusion.Maui.Popup.SfPopup.OpenPopups.Last().Dismiss());

        Assert.Contains("Veggie sausage and mash", Do("tap Veggie sausage and mash", "tap Submit"));
        Assert.Contains("Cancel Selection", Do($"tap {thursday}", "tap Hot meal"));
        // Cancelling removes the chosen meal from the day.
        Assert.DoesNotContain("Veggie sausage and mash", Do("tap Cancel Selection"));
    }

    [Fact]
    public void J36_a_meal_without_the_funds_tops_up_at_checkout()
    {
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17", contact: 1);
        Assert.Contains("You have run out of available funds", Do($"tap {DinnerWeekOf(NextSchoolDay(DayOfWeek.Wednesday))}", "tap Grab and go", "tap Submit"));
        // The meal's £2.30 and what Theo's balance, less the meals chosen from today on, lacks; at least the school's £5.00.
        var balance = DinnerRoutes.ProjectedBalance(Data, Data.Student(7003));
        var checkout = Do("tap Top Up");
        Assert.Contains("page CheckoutPage", checkout);
        // Formatted with two decimals in the current culture, so the expected text matches the
        // checkout's currency text.
        Assert.Contains($"£{Math.Max(5.00m, 2.30m - balance):F2}", checkout);
    }

    [Fact]
    public void J37_dinner_money_needs_an_amount_of_the_minimum_and_goes_to_the_basket()
    {
        TestPhone.SignIn();
        Assert.Contains("Please enter amount.", Do("tap Dinner", "tap Add Dinner Money", "tap Add to basket"));
        // Zero gets the invalid-amount message, not the empty one.
        Assert.Contains("Please enter the valid amount", Do("tap OK", "type 0", "tap Add to basket"));
        // Three is below the £5.00 minimum deposit.
        Assert.Contains("The minimum deposit amount is £5.00", Do("tap OK", "type 3", "tap Add to basket"));

        // The entry keeps two decimals, so typing 12.345 shows 12.34; typing with a comma keeps
        // the comma, as the next line checks.
        Assert.Contains("entry \"12.34\"", Do("tap OK", "type 12.345"));
        Assert.Contains("entry \"12,34\"", Do("type 12,345"));
        // The basket shows 12.34 after the comma entry, so the comma is read as the decimal
        // separator.
        var basket = Do("tap Add to basket");
        Assert.Contains("page ShoppingBasketPage", basket);
        Assert.Contains("12.34", basket);
    }

    [Fact]
    public void J38_an_important_document_opens_and_one_without_a_file_says_so()
    {
        TestPhone.SignIn();
        Do("tap Important Documents", "tap Term dates 2026/2027");
        // The document opens only as a launcher notice containing its file name.
        Assert.Contains(TestPhone.Notices, notice => notice.Contains("term-dates-2026-27.pdf"));
        // A document with no file gives an alert rather than a notice.
        Assert.Contains("Can't open document", Do("tap School photographs"));
        Do("tap OK");
    }

    [Fact]
    public void J39_J40_an_outstanding_order_opens_and_pays_at_checkout_and_a_balance_opens_its_club()
    {
        TestPhone.SignIn();
        var order = Do("tap Outstanding Payments", "tap HB-8007");
        Assert.Contains("page OutstandingOrderPage", order);
        Assert.Contains("School tie", order);
        // Pay Now on the order's own page shows the same £6.50.
        Assert.Contains("£6.50", Do("tap Pay Now"));
        // Two backs return to the payments list, whose Pay Now goes straight to checkout.
        var checkout = Do("back", "back", "tap Pay Now");
        Assert.Contains("page CheckoutPage", checkout);
        Assert.Contains("£6.50", checkout);

        // A balance row opens its wraparound club's details page.
        Assert.Contains("page WraparoundCareDetailsPage", Do("back", "tap Balance", "tap After-school club"));
        Assert.Contains("Guitar lessons, spring term", Do("back", "tap Instalment"));
    }

    [Fact]
    public void J41_a_part_payment_takes_an_amount_in_its_range()
    {
        TestPhone.SignIn();
        Assert.Contains("Minimum payment amount should be at least £10.00",
            Do("tap Outstanding Payments", "tap Instalment", "tap Guitar lessons, spring term", "tap Add to Basket", "tap Add to Basket"));
        // Fifty is over the outstanding £40.00, the top of the allowed range.
        Assert.Contains("Amount should be equal or less then £40.00", Do("tap OK", "type Amount 50", "tap Add to Basket"));

        // Twenty sits between the £10.00 minimum and the £40.00 maximum, so it is accepted.
        var basket = Do("tap OK", "type Amount 20", "tap Add to Basket");
        Assert.Contains("page ShoppingBasketPage", basket);
        Assert.Contains("20.00", basket);
    }

    [Fact]
    public void J41_instalments_go_to_the_basket_once_one_is_selected()
    {
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17");
        Assert.Contains("Please select an instalment", Do("tap Outstanding Payments", "tap Instalment", "tap Normandy residential", "tap Add to Basket"));

        // Once an instalment is tapped, Add to Basket adds that instalment.
        var basket = Do("tap OK", "tap Instalment 2", "tap Add to Basket");
        Assert.Contains("page ShoppingBasketPage", basket);
        Assert.Contains("Instalment 2", basket);
    }
}
