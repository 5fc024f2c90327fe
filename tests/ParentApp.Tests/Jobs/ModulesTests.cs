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
}
