/*
 * Exercises ShoppingBasket only through its public calls. The tests cover merging lines per
 * product and child, the limits shared between children, the running total, and the RemoveAll
 * message sent when the basket is emptied. Each test builds a fresh basket. The two children share
 * one parent number, which is what makes an account limit apply across both of them.
 */
using CommunityToolkit.Mvvm.Messaging;
using ParentApp.Core.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Tests.AppCore;

public class ShoppingBasketTests
{
    // Two children of the same parent (contact 10).
    private readonly Student _anna = new(new QUALEDORStudentDTO { StudentId = 1, PreferredFullName = "Anna" }, 10);
    private readonly Student _ben = new(new QUALEDORStudentDTO { StudentId = 2, PreferredFullName = "Ben" }, 10);

    /// <summary>
    /// Builds a fixed-price product whose account limit and stock default to -1. In the first test
    /// these defaults do not stop a second add for the same child.
    /// </summary>
    private static QUALEDORProduct Product(int id, decimal price, int accountLimit = -1, int availableQuantity = -1) =>
        new() { Id = id, Name = $"Product {id}", PaymentOption = new FixedPriceOption(price), AccountLimit = accountLimit, AvailableQuantity = availableQuantity };

    [Fact]
    public void AddingTheSameProductForTheSameChildIncrementsItsLine()
    {
        var basket = new ShoppingBasket();
        var jumper = Product(5, 2.50m);

        basket.AddOrIncrementProduct(jumper, null, new PaymentOptionSelection(jumper.PaymentOption), _anna);
        basket.AddOrIncrementProduct(jumper, null, new PaymentOptionSelection(jumper.PaymentOption), _anna);
        basket.AddOrIncrementProduct(jumper, null, new PaymentOptionSelection(jumper.PaymentOption), _ben);

        // Two adds for the first child merge into one line of quantity 2, and the second child
        // gets a separate line, giving 2 lines. The total is 3 × 2.50 = 7.50.
        Assert.Equal(2, basket.BasketItems.Count);
        Assert.Equal(2, basket.GetProductBasketItem(jumper, null, _anna).Quantity);
        Assert.Equal(7.50m, basket.TotalAmount);
    }

    [Fact]
    public void AccountLimitIsSharedByTheParentsChildrenAndStockLimitsTheQuantity()
    {
        var basket = new ShoppingBasket();
        // The trip allows 2 per parent account, and the badge has 1 in stock.
        var trip = Product(6, 10m, accountLimit: 2);
        var badge = Product(7, 1m, availableQuantity: 1);

        basket.AddOrIncrementProduct(trip, null, new PaymentOptionSelection(trip.PaymentOption), _anna);
        Assert.True(basket.CanAddProduct(trip, null, new PaymentOptionSelection(trip.PaymentOption), _ben));
        // After this add, one trip is held for each child, which reaches the shared limit of 2.
        basket.AddOrIncrementProduct(trip, null, new PaymentOptionSelection(trip.PaymentOption), _ben);
        basket.AddOrIncrementProduct(badge, null, new PaymentOptionSelection(badge.PaymentOption), _anna);

        // Reports the limit as reached for the first child even though she holds only one trip,
        // because the second child's trip counts too.
        Assert.True(basket.HasAccountLimitReached(trip, _anna));
        Assert.False(basket.CanAddProduct(trip, null, new PaymentOptionSelection(trip.PaymentOption), _anna));
        // The single badge in stock is already in the basket for the first child, so none is left
        // for the second.
        Assert.False(basket.CanAddProduct(badge, null, new PaymentOptionSelection(badge.PaymentOption), _ben));
    }

    [Fact]
    public void EmptyingTheBasketClearsItAndTellsWhatWasRemoved()
    {
        var basket = new ShoppingBasket();
        var jumper = Product(5, 2.50m);
        basket.AddOrIncrementProduct(jumper, null, new PaymentOptionSelection(jumper.PaymentOption), _anna);
        basket.AddDinnerMoney(20m, _ben);
        var recipient = new object();
        var removed = new List<ShoppingBasketItem>();
        // The default messenger is process-wide, so the handler is unregistered right after
        // EmptyBasket. Otherwise later tests could add to this list.
        WeakReferenceMessenger.Default.Register<object, BasketAction>(recipient, (r, m) =>
        {
            if (m.BasketActionType == BasketActionType.RemoveAll)
            {
                removed.AddRange(m.BasketItems);
            }
        });

        basket.EmptyBasket();
        WeakReferenceMessenger.Default.UnregisterAll(recipient);

        Assert.Empty(basket.BasketItems);
        Assert.Equal(0m, basket.TotalAmount);
        // The message carries both removed lines, the jumper and the dinner money, even though the
        // basket itself is empty by now.
        Assert.Equal(2, removed.Count);
    }
}
