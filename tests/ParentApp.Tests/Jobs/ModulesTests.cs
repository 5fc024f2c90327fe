using ParentApp.Tests.App;

namespace ParentApp.Tests.Jobs;

/// <summary>
/// Jobs J30-J41 (clubs and trips, wraparound care, dinner, important documents, outstanding
/// payments), run on the phone as a person does, signed in as Jane (Oliver, Year 8).
/// </summary>
[Collection(Framework.FrameworkTestApp.Collection)]
public class ModulesTests
{
    /// <summary>Runs the commands one after another, waiting for the app after each, and returns what the screen then shows.</summary>
    private static string Do(params string[] commands)
    {
        var screen = TestPhone.Phone.Screen;
        foreach (var command in commands)
        {
            Assert.DoesNotContain("nothing", screen.Run(command));
            screen.Wait();
        }
        return screen.Show();
    }

    [Fact]
    public void J30_J31_clubs_open_their_details_and_a_waiting_list_place_is_left_and_taken_again()
    {
        TestPhone.SignIn();
        Assert.Contains("Chess club", Do("tap Clubs"));
        Assert.Contains("Training and fixtures", Do("tap Enrolled", "tap Football (Years 7 and 8)"));

        var waiting = Do("back", "tap Waiting List", "tap Coding club");
        Assert.Contains("Please confirm you want to be removed from the waiting list for Coding club ?", waiting);
        Assert.Contains("Coding club", Do("tap No"));
        Assert.Contains("There are no clubs for this child at the moment.", Do("tap Coding club", "tap Yes"));

        Assert.Contains("Full", Do("tap Available", "tap Coding club"));
        Assert.Contains("Coding club", Do("tap Add to waiting list", "tap Waiting List"));
    }

    [Fact]
    public void J31_a_paid_club_goes_to_the_basket_with_its_reservation()
    {
        TestPhone.SignIn();
        var basket = Do("tap Clubs", "tap Chess club", "tap Add to Basket");
        Assert.Contains("page ShoppingBasketPage", basket);
        Assert.Contains("Chess club", basket);
        Assert.Contains("Reserved", basket);
    }

    [Fact]
    public void J31_a_free_trip_enrols_only_with_consent()
    {
        TestPhone.SignIn();
        Assert.Contains("I agree to my child walking round the city", Do("tap Trips", "tap City walk", "tap Enrol now"));
        Assert.DoesNotContain("You have enrolled", Do("tap No"));

        Assert.Contains("You have enrolled to the club.", Do("tap Enrol now", "tap Give Consent"));
        Assert.DoesNotContain("City walk", Do("tap OK"));
        Assert.Contains("City walk", Do("tap Enrolled"));
    }

    [Fact]
    public void J32_wraparound_care_opens_a_club_and_a_waiting_list_place_is_left()
    {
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
        Assert.Contains("Please select at least one session to proceed", Do("tap Wraparound Care", "tap Enrolled", "tap After-school club", "tap Proceed"));

        Assert.Contains("This will create a balance of £6.00", Do("tap OK", "tap 16", "tap Proceed"));
        Assert.DoesNotContain("\"16\"", Do("tap OK"));
    }

    [Fact]
    public void J33_enrolling_without_the_money_tops_up_at_checkout()
    {
        TestPhone.SignIn();
        Assert.Contains("Please select at least one session to enrol", Do("tap Wraparound Care", "tap Breakfast club", "tap Enrol To Selected"));

        Assert.Contains("You do not have enough money in your balance", Do("tap OK", "tap 16", "tap Enrol To Selected"));
        var checkout = Do("tap Top Up");
        Assert.Contains("page CheckoutPage", checkout);
        Assert.Contains("£4.50", checkout);
    }

    [Fact]
    public void J33_a_club_of_preferred_days_asks_consent_and_a_day()
    {
        TestPhone.SignIn("sam.okafor@example.org", "Harbour-17", contact: 1);
        Assert.Contains("I agree to my child staying in the late room", Do("tap Wraparound Care", "tap Late room (Year 7)", "tap Select Preferences"));
        Assert.DoesNotContain("sheet", Do("tap No"));

        Assert.Contains("Please select preferred day", Do("tap Select Preferences", "tap Give Consent", "tap Done"));
        Assert.Contains("Monday, Wednesday", Do("tap OK", "tap Select Preferences", "tap Give Consent", "tap Monday", "tap Wednesday", "tap Done"));
    }

    [Fact]
    public void J34_a_top_up_needs_an_amount_of_the_minimum_and_goes_to_the_basket()
    {
        TestPhone.SignIn();
        Assert.Contains("Please enter top up amount.", Do("tap Wraparound Care", "tap Enrolled", "tap After-school club", "tap Top Up", "tap Add to Basket"));
        Assert.Contains("Please enter top up amount.", Do("tap OK", "type Amount 0", "tap Add to Basket"));
        Assert.Contains("less than a pound", Do("tap OK", "type Amount 0.5", "tap Add to Basket"));
        Assert.Contains("Please top up at least £10.00", Do("tap OK", "type Amount 5", "tap Add to Basket"));

        var basket = Do("tap OK", "type Amount 15", "tap Add to Basket");
        Assert.Contains("page ShoppingBasketPage", basket);
        Assert.Contains("After-school club", basket);
    }
}
