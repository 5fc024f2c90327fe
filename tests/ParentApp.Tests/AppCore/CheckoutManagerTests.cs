/*
 * Checks CheckoutManager against SignedInParent's loopback server. Each test starts with a basket
 * holding one 12.00 jumper twice for one student, and with a stock check that reports 2 available.
 * The status code in the order answer picks the outcome: a CheckoutResult, NotSupportedException,
 * or a CheckoutException. A stock check that reports fewer items than the basket holds throws
 * OutOfStockException before the order is started.
 */
using Newtonsoft.Json.Linq;
using ParentApp.Core.DataServices.QUALEDOR;
using ParentApp.Core.Environment;
using ParentApp.Core.Exceptions.Store;
using ParentApp.Core.Managers;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Tests.AppCore;

public class CheckoutManagerTests : IDisposable
{
    /// <summary>
    /// xUnit builds a fresh instance for each test, so every test gets its own signed-in parent,
    /// server and basket; Dispose releases the parent.
    /// </summary>
    private readonly SignedInParent _parent = new();
    /// <summary>
    /// No school configuration is given, as these tests use only the environment's shopping basket.
    /// </summary>
    private readonly SelectedParent _environment = new(null);
    private readonly CheckoutManager _checkoutManager;

    public CheckoutManagerTests()
    {
        var ordersDataServices = new OrdersDataServices(_parent.ServiceExecutor, _parent.ContextProvider);
        _checkoutManager = new CheckoutManager(null, _environment, ordersDataServices, _parent.AccountStore, _parent.BaseAddressStore);
        var student = new Student(new QUALEDORStudentDTO { StudentId = 100, PreferredFullName = "Anna" }, 10);
        var jumper = new QUALEDORProduct { Id = 5, Name = "Jumper", PaymentOption = new FixedPriceOption(12m), AccountLimit = -1, AvailableQuantity = -1 };
        // Adding the same product for the same student twice gives one item with quantity 2. The
        // sent order shows this: OrderItemQuantity 2 and OrderTotalAmount 24, from 2 × 12.
        _environment.ShoppingBasket.AddOrIncrementProduct(jumper, null, new PaymentOptionSelection(jumper.PaymentOption), student);
        _environment.ShoppingBasket.AddOrIncrementProduct(jumper, null, new PaymentOptionSelection(jumper.PaymentOption), student);
        // 2 available matches the quantity of 2, so the order goes ahead; the out-of-stock test
        // replaces this answer with 1.
        _parent.Server.Answer("POST", "/school1/api/v1/qualedor/orders/isItemInStock", "{\"ProductStockItems\":[{\"ProductID\":5,\"AvailableQuantity\":2}],\"ProductVariationStockItems\":[]}");
    }

    public void Dispose() => _parent.Dispose();

    /// <summary>
    /// Only the status code varies. Order id 77, number ORD-77 and the payment URL stay fixed, so
    /// each case can check which of these the result carries.
    /// </summary>
    private void OrderAnswers(string statusCode) =>
        _parent.Server.Answer("POST", "/school1/api/v1/qualedor/orders/startOrderProcess",
            $"{{\"StatusCode\":\"{statusCode}\",\"StatusDetail\":\"detail {statusCode}\",\"InternalOrderID\":77,\"InternalOrderNumber\":\"ORD-77\",\"WorldPayPaymentURL\":\"https://bank.example/pay\"}}");

    /// <summary>
    /// Status 0000 by card and status 1 by PayPoint both give Success with the URL. Status 1 by new
    /// card gives Success with an empty URL. WORLDPAY asks for bank authentication and keeps the
    /// URL.
    /// </summary>
    [Theory]
    [InlineData("0000", "card", CheckoutResultType.Success, "https://bank.example/pay")]
    [InlineData("1", "paypoint", CheckoutResultType.Success, "https://bank.example/pay")]
    [InlineData("1", "card", CheckoutResultType.Success, "")]
    [InlineData("WORLDPAY", "card", CheckoutResultType.BankRequiresAuthentication, "https://bank.example/pay")]
    public async Task OrderAnswerGivesTheCheckoutResult(string statusCode, string method, CheckoutResultType expected, string expectedUrl)
    {
        OrderAnswers(statusCode);
        PaymentMethod paymentMethod = method == "card" ? new NewCardPaymentMethod() : new PayPointPaymentMethod { Balance = 50m };

        var result = await _checkoutManager.CheckoutAsync(_environment.ShoppingBasket, paymentMethod, new SavedCardAddress { Address = "1 High Street", City = "Leeds", PostCode = "LS1 1AA" });

        Assert.Equal(expected, result.CheckoutResultType);
        Assert.Equal(77, result.InternalOrderId);
        Assert.Equal("ORD-77", result.InternalOrderNumber);
        Assert.Equal(expectedUrl, result.WorldPayUrl);
        // The order start is the last request because the stock check is sent before it.
        var sent = JObject.Parse(_parent.Server.Requests.Last().Body);
        Assert.Equal(24m, (decimal)sent["order"]["OrderTotalAmount"]);
        Assert.Equal(2, (int)sent["order"]["OrderItems"][0]["OrderItemQuantity"]);
        Assert.Equal("Leeds", (string)sent["sagePayParameter"]["city"]);
    }

    [Fact]
    public async Task UnsupportedAndFailedAnswersThrow()
    {
        // After the first call, the order route is answered again with ALREADYPAID. The later
        // Answer replaces the earlier one, because routes are keyed by method and path.
        OrderAnswers("2007");
        await Assert.ThrowsAsync<NotSupportedException>(() => _checkoutManager.CheckoutAsync(_environment.ShoppingBasket, new NewCardPaymentMethod(), null));

        OrderAnswers("ALREADYPAID");
        var failed = await Assert.ThrowsAsync<CheckoutException>(() => _checkoutManager.CheckoutAsync(_environment.ShoppingBasket, new NewCardPaymentMethod(), null));
        // The failure carries the server's status code, and the StatusDetail text becomes the
        // exception's message.
        Assert.Equal("ALREADYPAID", failed.StatusCode);
        Assert.Equal("detail ALREADYPAID", failed.Message);
    }

    [Fact]
    public async Task ProductsOutOfStockStopTheOrderBeforePayment()
    {
        _parent.Server.Answer("POST", "/school1/api/v1/qualedor/orders/isItemInStock", "{\"ProductStockItems\":[{\"ProductID\":5,\"AvailableQuantity\":1}],\"ProductVariationStockItems\":[]}");
        OrderAnswers("0000");

        var outOfStock = await Assert.ThrowsAsync<OutOfStockException>(() => _checkoutManager.CheckoutAsync(_environment.ShoppingBasket, new NewCardPaymentMethod(), null));

        Assert.Equal(5, Assert.Single(outOfStock.OutOfStockProducts).ProductID);
        // No startOrderProcess request was made, so the stock shortfall of 1 against 2 stopped
        // checkout before any order existed.
        Assert.DoesNotContain(_parent.Server.Requests, r => r.Path.EndsWith("startOrderProcess"));
    }
}
