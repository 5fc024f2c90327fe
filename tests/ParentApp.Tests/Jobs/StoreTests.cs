/*
 * Exercises the store, basket, checkout, payment and order screens by driving the shared phone. It
 * then checks both the screen text and the server tables reached through SchoolData. Helpers sign
 * in, put the Store tab back at its root, set the phone's saved billing addresses, insert saved
 * cards on the server and read the latest order. Tests also change server rows directly, such as
 * the ticket's display end date and stock, and the stock change is undone in a finally block so
 * that later tests still find the ticket on sale.
 */
using System.Text.Json.Nodes;
using System.Web;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Store;
using ParentApp.Core.Models.Store;
using ParentApp.Core.PageModels.Tabs.Store;
using ParentApp.Tests.App;
using SchoolServer;

namespace ParentApp.Tests.Jobs;

/// <summary>
/// The store, basket, checkout and payment jobs (J53-J59, J61-J65), run on the phone as
/// a person does. Card payments are not taken by the stand-in server; only these tests' own call
/// marks one paid. Orders made here are paid by Sam where another job's data would move.
/// </summary>
[Collection(Framework.FrameworkTestApp.Collection)]
public class StoreTests
{
    /// <summary>
    /// Credentials of the second account, shared by the theory data and by the tests that must not
    /// move the default account's data.
    /// </summary>
    private const string Sam = "sam.okafor@example.org", SamPassword = "Harbour-17";

    /// <summary>
    /// Resolved from the server's services on every access, so tests read and write the same tables
    /// that the app's web calls use.
    /// </summary>
    private static SchoolData Data => TestPhone.Server.Services.GetRequiredService<SchoolData>();

    /// <summary>Runs the commands one after another, waiting for the app after each, and returns what the screen then shows.</summary>
    private static string Do(params string[] commands)
    {
        var screen = TestPhone.Phone.Screen;
        foreach (var command in commands)
        {
            // A result starting with "nothing" means the command found no target on the screen.
            var result = screen.Run(command);
            // Failing here, with the result and the whole screen in the message, stops the test at
            // the step that went wrong instead of at a later, less telling assertion.
            Assert.False(result.StartsWith("nothing"), result + "\n" + screen.Show());
            // Unlike the evening tests' Run, every command is followed by a wait, so the command
            // strings carry no "wait" lines.
            screen.Wait();
        }
        return screen.Show();
    }

    private static string Store(string email = "jane.hughes@example.org", string password = "Bluebell-42")
    {
        TestPhone.SignIn(email, password);
        // Signing in alone may leave another tab showing, so the Store tab is then reset to its
        // root.
        return StoreTab();
    }

    /// <summary>The Store tab at its root, all categories shown (an earlier test may have left a page or a category on it).</summary>
    private static string StoreTab()
    {
        Do("tab Store");
        // Switching tab may bring back a page an earlier test pushed. The absolute //Store route
        // returns to the tab's root, and it runs through the dispatcher on the main thread.
        TestPhone.Phone.Dispatcher.Invoke(() => Shell.Current.GoToAsync("//Store")).GetAwaiter().GetResult();
        // Tapping All clears any category filter a previous test left selected.
        return Do("tap All");
    }

    /// <summary>
    /// Casts the current page's binding context to T. The cast throws if another page's model is
    /// showing.
    /// </summary>
    private static T PageModel<T>() => TestPhone.Phone.Dispatcher.Invoke(() => (T)Shell.Current.CurrentPage.BindingContext);

    private static T Service<T>() => TestPhone.Phone.MauiApp.Services.GetRequiredService<T>();

    /// <summary>
    /// The basket lives in the app environment, so tests can assert on its items directly instead
    /// of parsing the screen.
    /// </summary>
    private static IShoppingBasket Basket => Service<IAppEnvironment>().ShoppingBasket;

    /// <summary>The billing addresses the phone keeps for the signed-in account: none, or one (selected).</summary>
    private static void BillingAddress(bool saved) => TestPhone.Phone.Dispatcher.Invoke(async () =>
    {
        var store = Service<ICardAddressStore>();
        // Every saved address is removed first. With saved true, exactly one address then exists
        // and it is selected, whatever earlier tests stored.
        foreach (var address in await store.GetSavedCardAddressesAsync())
        {
            await store.DeleteSavedCardAddressAsync(address);
        }
        if (saved)
        {
            await store.AddSavedCardAddressAsync(new SavedCardAddress { Address = "4 Mill Lane", City = "Bristol", PostCode = "BS9 4RT", IsSelected = true });
        }
    }).GetAwaiter().GetResult();

    /// <summary>A card saved on the server before the test, first in the parent's list.</summary>
    private static void SavedCard(int contactId, string lastDigits) => Data.Table("SavedCards").Insert(0, JsonNode.Parse(
        $$"""{"UserCardDetailID": {{Data.NextId("SavedCards", "UserCardDetailID")}}, "ContactID": {{contactId}}, "TokenID": "tok_test", "CardHolderName": "TEST CARD", "CardNumber": "{{lastDigits}}", "CardType": 3, "ExpiryMonth": 1, "ExpiryYear": 29}"""));

    /// <summary>
    /// A live row of the server table, so setting a field on it changes what the app receives.
    /// </summary>
    private static JsonObject Ticket => Data.Get("Products", "ProductID", 505);

    /// <summary>
    /// The highest OrderID for the contact counts as the latest order. MaxBy returns null when
    /// there is none, so callers use this only after placing an order.
    /// </summary>
    private static JsonObject LastOrder(int contactId) => Data.Rows("Orders").Where(o => o.Int("ContactID") == contactId).MaxBy(o => o.Int("OrderID"))!;

    /// <summary>The ticket in the basket at checkout; with <paramref name="savedAddress"/>, the billing addresses are set first.</summary>
    private static string TicketAtCheckout(string email = "jane.hughes@example.org", string password = "Bluebell-42", bool? savedAddress = null)
    {
        // On sale whatever day the test runs, not only until the concert on Thursday.
        Ticket["DisplayEndDate"] = null;
        Store(email, password);
        // A null savedAddress leaves the addresses as they are. True or false sets them before the
        // ticket reaches checkout.
        if (savedAddress is { } saved)
        {
            BillingAddress(saved);
        }
        // The cart icon opens the basket, and Checkout moves on from there.
        return Do("tap Christmas concert ticket", "tap Add to Basket", "tap cart_shopping_regular.png", "tap Checkout");
    }

    [Fact]
    public void J53_products_show_by_category_with_their_images()
    {
        var store = Store();

        Assert.Contains("\"School jumper\"", store);
        Assert.Contains("\"Guitar lessons, spring term\"", store);
        // The category label carries its product count. Filtering must show the water bottle and
        // hide the jumper.
        var equipment = Do("tap Equipment (2)");
        Assert.Contains("\"Water bottle\"", equipment);
        Assert.DoesNotContain("\"School jumper\"", equipment);
        var products = PageModel<StorePageModel>().FilteredProducts;
        // A product that has an image gets a stream image source, while one without an image shows
        // the placeholder file.
        Assert.IsType<StreamImageSource>(products.Single(p => p.QUALEDORProduct.Name == "Water bottle").ProductImage);
        Assert.Contains("placeholder_product.png", equipment);
    }

    [Fact]
    public void J54_a_product_is_added_once_a_variation_is_picked()
    {
        Store();

        // Adding a product that has variations is refused until a variation is picked.
        Assert.Contains("Please select a variation", Do("tap School jumper", "tap Add to Basket"));
        Assert.Contains("page StorePage", Do("tap OK", "tap Adult small", "tap Add to Basket"));

        var item = Assert.IsType<ProductBasketItem>(Assert.Single(Basket.BasketItems));
        Assert.Equal(("School jumper", "Adult small", 18.00m), (item.Product.Name, item.ProductVariation.Name, item.UnitTotal));
    }

    [Fact]
    public void J54_an_amount_out_of_range_the_purchase_limit_and_declined_consent_keep_a_product_out()
    {
        Store();

        // Donations must lie between £0.50 and £50.00, so 60 is rejected.
        Assert.Contains("Please enter a value between £0.50 and £50.00.", Do("tap Charity donation", "type Amount 60", "tap Add to Basket"));
        // The third tie goes over the purchase limit after two were added.
        Assert.Contains("You've reached the maximum amount you can purchase.",
            Do("tap OK", "back", "tap School tie", "tap Add to Basket", "tap School tie", "tap Add to Basket", "tap School tie", "tap Add to Basket"));
        Assert.Contains("Do you give consent for your child", Do("tap OK", "back", "tap Guitar lessons, spring term", "tap Pay in Full", "tap Add to Basket"));
        Do("tap No");

        // Only the tie line survives, with quantity 2. The third tie, the donation and the
        // declined lessons all stayed out.
        Assert.Equal(2, Assert.Single(Basket.BasketItems).Quantity);
    }

    [Fact]
    public void J55_quantities_change_an_item_is_removed_with_its_reservation_and_the_basket_is_cleared()
    {
        TestPhone.SignIn();
        // The chess club is added from the Clubs tab, which also creates a club reservation on the
        // server.
        Do("tap Clubs", "tap Chess club", "tap Add to Basket");
        StoreTab();
        Do("tap School tie", "tap Add to Basket");

        var basket = Do("tap cart_shopping_regular.png", "tap +");
        // One tie at £6.50 plus one more makes £13.00, and the minus button brings it back to
        // £6.50.
        Assert.Contains("\"£13.00\"", basket);
        Assert.Contains("\"£6.50\"", Do("tap –"));
        Assert.Contains("Do you want to remove item from shopping basket?", Do("tap Remove"));
        Assert.DoesNotContain("Chess club", Do("tap Yes"));
        // Removing the club item also deletes its reservation row for student 7001 on the server.
        Assert.DoesNotContain(Data.Rows("ClubReservations"), r => r.Int("StudentID") == 7001);
        Assert.Contains("Do you want to remove ALL items from shopping basket?", Do("tap Clear"));
        Assert.Contains("Your basket is empty.", Do("tap Yes"));
    }

    [Fact]
    public void J55_the_account_limit_the_stock_and_a_total_under_a_pound_stop_the_basket()
    {
        Store();
        Do("tap School tie", "tap Add to Basket", "tap School tie", "tap Add to Basket", "tap Water bottle", "tap Add to Basket",
            "tap Charity donation", "type Amount 0.5", "tap Add to Basket", "tap cart_shopping_regular.png");

        // The plus button here hits the account limit before the stock or the purchase limit.
        Assert.Contains("Account Limit Reached!", Do("tap +"));
        Assert.Contains("You've reached the maximum amount you can purchase", Do("tap OK", "tap Remove", "tap Yes", "tap +"));
        // Checkout is refused when the total that remains is under £1.
        Assert.Contains("Your basket total is less than a pound", Do("tap OK", "tap Remove", "tap Yes", "tap Checkout"));
        Do("tap OK");
    }

    [Theory]
    [InlineData("jane.hughes@example.org", "Bluebell-42", "Transfer Club", "Transfer", "Paid")]
    [InlineData(Sam, SamPassword, "Transfer Dinner Money", "Transfer", "Paid")]
    [InlineData(Sam, SamPassword, "Offline Payment", "Cash", "AwaitingPayment")]
    public void J56_a_balance_transfer_or_offline_payment_ends_in_the_order_confirmation(string email, string password, string method, string paidBy, string state)
    {
        TicketAtCheckout(email, password);
        // Stock is read once the ticket is in the basket, so after the order it must be exactly
        // one lower.
        var stock = Ticket.Int("Stock");

        Assert.Contains("page OrderConfirmationPage", Do("tap Pay by Card", $"tap {method}", "tap Next"));
        // The order is looked up by the signed-in user's id, because the theory runs under two
        // accounts.
        var order = LastOrder(Service<IAppEnvironment>().SelectedUser.UserDTO.UserID);
        // The method tapped decides how the order is recorded: a transfer is marked Paid, while an
        // offline payment is recorded as Cash awaiting payment.
        Assert.Equal((paidBy, state, "Christmas concert ticket"), (order.Str("PaymentMethod"), order.Str("OrderState"), order.Array("Items")[0].Str("OrderItemDescription")));
        Assert.Equal(stock - 1, Ticket.Int("Stock"));
    }

    [Fact]
    public void J56_a_card_needs_an_address_and_items_sold_out_meanwhile_empty_the_basket()
    {
        TicketAtCheckout(savedAddress: false);
        // With no saved address, a card payment cannot go on.
        Assert.Contains("You should select an address.", Do("tap Next"));

        var stock = Ticket.Int("Stock");
        // Setting stock to zero on the server makes the ticket sell out between the basket and the
        // order.
        Ticket["Stock"] = 0;
        try
        {
            Assert.Contains("Items are not available at the moment, and removed from your basket", Do("tap OK", "tap Pay by Card", "tap Offline Payment", "tap Next"));
            // The sold-out item is removed from the basket, leaving it empty.
            Assert.Empty(Basket.BasketItems);
            Do("tap OK");
        }
        finally
        {
            // The stock is put back so that later tests can still buy the ticket.
            Ticket["Stock"] = stock;
        }
    }

    [Fact]
    public void J56_a_saved_card_is_deleted_at_checkout()
    {
        // Inserted before sign-in so checkout lists it first among the second account's cards.
        SavedCard(5102, "1881");
        var checkout = TicketAtCheckout(Sam, SamPassword);
        Assert.Contains("1881", checkout);

        Assert.Contains("Are you sure to delete saved card?", Do("tap Delete Card"));
        Assert.DoesNotContain("1881", Do("tap Delete"));
        // The card is also gone from the server table, not only from the screen.
        Assert.DoesNotContain(Data.Rows("SavedCards"), c => c.Str("CardNumber") == "1881");
    }

    [Fact]
    public void J57_a_billing_address_is_added_edited_and_deleted()
    {
        TicketAtCheckout(savedAddress: false);

        // The address form is checked field by field: address first, then postcode.
        Assert.Contains("Please enter address", Do("tap plus_regular.png", "tap Add Address"));
        Assert.Contains("Please enter postcode", Do("tap OK", "type Address 12 Elm Road", "type City Bristol", "tap Add Address"));
        Assert.Contains("\"12 Elm Road\"", Do("tap OK", "type PostCode BS9 1AA", "tap Add Address"));
        // Adding the same address, city and postcode again is refused as a duplicate.
        Assert.Contains("This address is already saved.", Do("tap plus_regular.png", "type Address 12 Elm Road", "type City Bristol", "type PostCode BS9 1AA", "tap Add Address"));
        // Editing the saved address replaces the 12 with 14.
        Assert.Contains("\"14 Elm Road\"", Do("tap OK", "back", "tap pen_regular.png", "type Address 14 Elm Road", "tap Update Address"));
        Assert.Contains("Are you sure to delete the address?", Do("tap pen_regular.png", "tap Delete Address"));
        Assert.Contains("No Saved Address", Do("tap Yes"));
    }

    [Fact]
    public void J58_the_bank_page_sends_an_unpaid_card_back_to_checkout_and_a_paid_one_to_the_confirmation()
    {
        TicketAtCheckout(savedAddress: true);

        // With a saved address, Next opens the card security page, which shows the bank's web page
        // address.
        var bank = Do("tap Next");
        Assert.Contains("page CardSecurityPage", bank);
        // Opening the failure return URL from that address sends the app back with the payment not
        // taken.
        Assert.Contains("The card payment was not taken", Do("open " + BankReturn(bank, "failureURL")));

        bank = Do("tap OK", "tap Next");
        // The last segment of the bank page URL, URL-decoded, names the payment. Marking it taken
        // makes the success return reach the confirmation.
        Data.MarkCardPaymentTaken(HttpUtility.UrlDecode(new Uri(BankPage(bank)).Segments[^1]));
        Assert.Contains("page OrderConfirmationPage", Do("open " + BankReturn(bank, "successURL")));
        Assert.Contains($"\"{LastOrder(5101).Str("OrderNumber")}\"", Do("tap Order Detail"));
    }

    /// <summary>
    /// Takes the text after "web page " in the dump, which is the bank page URL.
    /// </summary>
    private static string BankPage(string screen) => screen.Split("web page ")[1].Trim();

    /// <summary>
    /// Reads a named return URL from the bank page URL's query string.
    /// </summary>
    private static string BankReturn(string screen, string name) => HttpUtility.ParseQueryString(new Uri(BankPage(screen)).Query)[name]!;

    [Fact]
    public void J59_the_confirmation_opens_the_order_and_goes_back_to_the_store()
    {
        TicketAtCheckout();
        // The PayPoint balance is read before paying, so the charge can be checked afterwards.
        var balance = Data.Account("jane.hughes@example.org")!.Dec("PayPointBalance");

        Do("tap Pay by Card", "tap PayPoint Balance", "tap Next");
        var details = Do("tap Order Detail");
        // The order detail opened from the confirmation shows no back chevron button.
        Assert.DoesNotContain("button \"‹\"", details);
        Assert.Contains($"\"{LastOrder(5101).Str("OrderNumber")}\"", details);
        Assert.Contains("\"Christmas concert ticket\"", details);
        Assert.Contains("page StorePage", Do("back", "tap Done"));
        // The balance falls by £3.00, the price of the one ticket.
        Assert.Equal(balance - 3.00m, Data.Account("jane.hughes@example.org")!.Dec("PayPointBalance"));
    }

    [Fact]
    public void J61_order_history_filters_by_payment_and_opens_an_order()
    {
        TestPhone.SignIn();
        var orders = Do("tap gear_regular.png", "tap Order History");
        // Orders are grouped by month, with the header built from the data date in "MMMM yyyy"
        // form.
        Assert.Contains($"group \"{TestPhone.DataDate(2026, 11, 30):MMMM yyyy}\"", orders);
        Assert.Contains("\"HB-8007\"", orders);

        // Changing the payment filter from All to Card keeps card orders and hides the others.
        var cards = Do("tap All", "tap Card");
        Assert.Contains("\"HB-8002\"", cards);
        Assert.DoesNotContain("\"HB-8007\"", cards);
        Assert.Contains("\"After-school club balance - Oliver Hughes\"", Do("tap HB-8002"));
    }

    [Fact]
    public void J62_J64_payment_methods_show_the_paypoint_balance_its_orders_and_barcode()
    {
        TestPhone.SignIn(Sam, SamPassword);
        var methods = Do("tap gear_regular.png", "tap Payment Methods");
        Assert.Contains("\"1 Card\"", methods);
        // The dinner balance on screen matches the student's server balance, formatted to two
        // decimals.
        Assert.Contains($"\"£{Data.Student(7002).Dec("DinnerBalance"):F2}\"", methods);

        var payPoint = Do("tap PayPoint");
        Assert.Contains("\"Balance £0.00\"", payPoint);
        Assert.Contains("\"Breakfast club balance - Theo Okafor\"", Do("tap HB-8004"));
        // The PayPoint barcode page shows the account's barcode number.
        Assert.Contains("\"9826 0840 2100 5102 3\"", Do("back", "tap PayPoint barcode"));
        Assert.Contains("page OrdersPage", Do("back", "tap All orders"));
    }

    [Fact]
    public void J63_a_saved_card_is_removed_through_its_sheet()
    {
        // Inserted for the default account before sign-in so My Cards lists it.
        SavedCard(5101, "3005");
        TestPhone.SignIn();

        var cards = Do("tap gear_regular.png", "tap Payment Methods", "tap My Cards");
        Assert.Contains("\"**** **** **** 3005\"", cards);
        // The row's menu icon opens a sheet that offers Delete Card.
        Assert.Contains("\"Delete Card\"", Do("tap ellipsis_vertical_regular_bg500.png"));
        Assert.DoesNotContain("3005", Do("tap Delete Card"));
        // Deleting from the sheet also removes the server row.
        Assert.DoesNotContain(Data.Rows("SavedCards"), c => c.Str("CardNumber") == "3005");
    }

    [Fact]
    public void J65_balance_transfer_orders_show_and_open()
    {
        TestPhone.SignIn(Sam, SamPassword);

        var transfers = Do("tap gear_regular.png", "tap Payment Methods", "tap Balance Transfer");
        // The transfer list shows the order, and opening it shows its item.
        Assert.Contains("\"HB-8008\"", transfers);
        Assert.Contains("\"Christmas concert ticket\"", Do("tap HB-8008"));
    }
}
