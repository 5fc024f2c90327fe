/*
 * Places orders through the order service the way the app does, then checks the effects on stock,
 * balances, outstanding payments and instalment plans. The Order helper builds the payment request
 * shared by all three tests. Each test then adjusts it for paying from a balance, paying an
 * existing order or paying by card.
 */
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Tests.Server;

/// <summary>The shop, orders and payments, through the app's data services.</summary>
public class PaymentTests
{
    /// <summary>
    /// Builds an order in state 3 from the given items, with the total computed as the sum of price
    /// times quantity. One item at 4.00 times 1 totals 4.00, and no items totals 0. The order date
    /// is fixed text rather than the clock.
    /// </summary>
    private static PaymentProcessDTO Order(int contactId, BRANELORPaymentMethodsDTO method, params BRANELOROrderItemDTO[] items) => new()
    {
        order = new BRANELOROrderDTO
        {
            OrderedBy = contactId,
            OrderTotalAmount = items.Sum(i => i.OrderItemPrice * i.OrderItemQuantity),
            OrderStateID = 3,
            PaymentMethodID = method,
            OrderDate = "2026-12-14 10:00:00",
            OrderCreatedVia = BRANELOROrderCreatedViaDTO.QUALEDOR_App,
            OrderItems = items.ToList()
        },
        sagePayParameter = new SagePayParameterDTO()
    };

    [Fact]
    public async Task AnOrderPaidFromPayPointTakesTheLastOneInStock()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var products = app.Get<IProductsDataServices>();
        var catalogue = await products.FindProductCatalogue();

        // Buying the only remaining item from the PayPoint balance is expected to answer status 1
        // and lower that balance to 8.50. It should also remove the product from the catalogue and
        // leave the order marked Paid.
        var answer = await app.Get<IOrdersDataServices>().StartOrderProcessAsync(Order(5101, BRANELORPaymentMethodsDTO.PayPoint,
            new BRANELOROrderItemDTO { OrderItemTypeID = 3, OrderItemPrice = 4.00m, OrderItemQuantity = 1, ProductID = 504, PersonID = 7001 }));

        Assert.Contains(catalogue.Products, p => p.Name == "Water bottle");
        Assert.DoesNotContain(catalogue.Products, p => p.Name == "Scientific calculator");
        Assert.Equal("1", answer.StatusCode);
        Assert.Equal(8.50m, await app.Get<IPaymentsDataServices>().GetPayPointBalanceAsync());
        Assert.DoesNotContain((await products.FindProductCatalogue()).Products, p => p.Name == "Water bottle");
        Assert.Equal("Paid", (await app.Get<IOrdersDataServices>().OrdersByUserAsync()).Orders.Single(o => o.OrderID == answer.InternalOrderID).OrderStateDescription);
    }

    [Fact]
    public async Task AnOrderLeftToPayIsPaidLaterFromDinnerMoney()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var payments = app.Get<IPaymentsDataServices>();
        var outstanding = Assert.Single(await payments.GetOutstandingPaymentsAsync());

        var process = Order(5101, BRANELORPaymentMethodsDTO.ClubTransfer);
        // Paying an existing order reuses its ID, number and price and sends no items, so the
        // helper's zero total is replaced.
        process.order.OrderID = outstanding.OrderID;
        process.order.OrderNumber = outstanding.OrderNumber;
        process.order.OrderTotalAmount = outstanding.OrderPrice;
        process.order.OrderItems = null;
        process.order.NewPaymentMethodID = BRANELORPaymentMethodsDTO.ClubTransfer;
        // The transfer takes the money from the student's dinner balance, which the last assertion
        // expects to be 1.90 afterwards.
        process.transferData = new BRANELORTransferBalanceDTO { TransferFromStudentID = 7001, TransferFromSourceID = -1, CurrentUserID = 5101, TransferComment = "dinner money" };
        var answer = await app.Get<IOrdersDataServices>().StartOrderProcessAsync(process);

        Assert.Equal("0000", answer.StatusCode);
        Assert.Empty(await payments.GetOutstandingPaymentsAsync());
        Assert.Equal(1.90m, await app.Get<IStudentDinnerDataServices>().GetDinnerBalanceAmountAsync());
    }

    [Fact]
    public async Task ACardPaymentIsNotTakenUntilMarkedPaid()
    {
        await using var app = await SchoolServerApp.SamAsync();
        var payments = app.Get<IPaymentsDataServices>();
        var plan = Assert.Single((await payments.GetOutstandingInstallmentsAsync()).OutstandingInstallments);
        // The next instalment is the unpaid one with the lowest InstalmentNumber. Its amount,
        // product and instalment ID become the single order item.
        var next = (await payments.GetOutstandingInstallmentsAsync()).OutstandingInstallmentItems.Where(i => !i.IsPaid).MinBy(i => i.InstalmentNumber)!;

        var answer = await app.Get<IOrdersDataServices>().StartOrderProcessAsync(Order(5102, BRANELORPaymentMethodsDTO.Card,
            new BRANELOROrderItemDTO { OrderItemTypeID = 1, OrderItemPrice = next.Amount, OrderItemQuantity = 1, ProductID = next.ProductID, PersonID = 7002, PaymentInstalmentID = next.PaymentInstalmentID }));
        var codes = await payments.GetEncryptedWorldPayReturnsAsync();
        // Before the server marks the card payment taken, the same return code ends the order with
        // status 2000. After marking, it gives 0000, which moves the plan's next due date on by a
        // month.
        var unpaid = await payments.EndOrderProcessAsync(answer.InternalOrderNumber, codes[0].ToString());
        app.Data.MarkCardPaymentTaken(answer.InternalOrderNumber);
        var paid = await payments.EndOrderProcessAsync(answer.InternalOrderNumber, codes[0].ToString());

        Assert.Equal((new DateTime(2026, 12, 1), 80.00m), (plan.NextPaymentDue, plan.NextPaymentAmount));
        Assert.Equal(("WORLDPAY", "2000", "0000"), (answer.StatusCode, unpaid.StatusCode, paid.StatusCode));
        Assert.Equal(new DateTime(2027, 1, 1), Assert.Single((await payments.GetOutstandingInstallmentsAsync()).OutstandingInstallments).NextPaymentDue);
    }
}
