/*
 * Keeps the app's in-memory shopping basket: one observable collection holding product, wraparound
 * care balance, dinner money, club trip and installment payment items, each created with a
 * student. Add, update and query methods find existing items by item type plus identifying keys,
 * and each kind has its own duplicate rule: products increment their quantity, dinner money
 * accumulates, and the others throw on a second add. After each change the class raises
 * PropertyChanged for TotalAmount, a sum recomputed on every read. Adding a club trip starts a
 * one-second dispatcher timer that removes expired timed items; EmptyBasket stops it, and it stops
 * itself when no timed item has time left. Removals are broadcast through WeakReferenceMessenger
 * as BasketAction messages.
 */
#nullable enable
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.Messaging;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.ApplicationModel;
using ParentApp.Core.Models.ClubTrip;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;

namespace ParentApp.Core.Environment;

/// <summary>
/// Implements INotifyPropertyChanged itself so that bindings to TotalAmount, which has no setter,
/// can be refreshed by explicit notifications from the mutating methods.
/// </summary>
public sealed class ShoppingBasket : IShoppingBasket, INotifyPropertyChanged
{

    #region Fields

    /// <summary>
    /// Countdown timer for timed items. It stays null until the first club trip is added, is
    /// replaced by a new instance whenever StartTimer runs while it is not running, and is stopped
    /// by EmptyBasket or by its own tick.
    /// </summary>
    private IDispatcherTimer? _timer;

    #endregion

    #region Constructor

    public ShoppingBasket()
    {
        BasketItems = [];
    }

    #endregion

    #region Properties

    /// <summary>
    /// Get-only, so one collection instance lives as long as the basket; EmptyBasket clears it
    /// rather than replacing it, which keeps existing bindings attached.
    /// </summary>
    public ObservableCollection<ShoppingBasketItem> BasketItems { get; }

    /// <summary>
    /// Recomputed on each read from every item's UnitTotal; for example, items of 5.00 and 12.50
    /// give 17.50, and an empty basket gives zero.
    /// </summary>
    public decimal TotalAmount => BasketItems.Sum(i => i.UnitTotal);

    #endregion

    #region Methods

    /// <summary>
    /// Checks no limits; callers that need them use CanAddProduct. When the same product, variation
    /// and student is already present, its quantity goes up by one and the payment selection passed
    /// in is ignored; otherwise a new item is created.
    /// </summary>
    public void AddOrIncrementProduct(QUALEDORProduct product, ProductVariationDTO? productVariation, PaymentOptionSelection paymentOptionSelection, Student student)
    {
        if (IsProductInBasket(product, productVariation, student))
        {
            ProductBasketItem productBasketItem = GetProductBasketItem(product, productVariation, student)!;
            IncrementProductQuantity(productBasketItem);
        }
        else
        {
            AddProduct(product, productVariation, paymentOptionSelection, student);
        }
    }

    /// <summary>
    /// Throws an exception when a matching item already exists, so repeat adds must go through
    /// AddOrIncrementProduct or IncrementProductQuantity.
    /// </summary>
    public void AddProduct(QUALEDORProduct product, ProductVariationDTO? productVariation, PaymentOptionSelection paymentOptionSelection, Student student)
    {
        if (IsProductInBasket(product, productVariation, student))
            throw new();

        ProductBasketItem productBasketItem = new(product, paymentOptionSelection, student, productVariation);
        BasketItems.Add(productBasketItem);
        OnPropertyChanged(nameof(TotalAmount));
    }

    public bool IsProductInBasket(QUALEDORProduct product, ProductVariationDTO? productVariation, Student student)
    {
        return GetProductBasketItem(product, productVariation, student) != null;
    }

    /// <summary>
    /// Checks run from coarse to fine: account and stock limits first, then, for an item already in
    /// the basket, rules that keep its payment selection consistent. A product not yet in the
    /// basket and within its limits is always accepted.
    /// </summary>
    public bool CanAddProduct(QUALEDORProduct product, ProductVariationDTO? productVariation, PaymentOptionSelection paymentOptionSelection, Student student)
    {
        if (HasAccountLimitReached(product, student) ||
            HasMaximumAvailableQuantityReached(product, productVariation, student))
        {
            return false;
        }

        ProductBasketItem? productBasketItem = GetProductBasketItem(product, productVariation, student);
        if (productBasketItem == null)
            return true;

        // The following are single products that cannot be added multiple times
        if (product.PaymentOption is VariablePriceOption && paymentOptionSelection.UnitPrice != productBasketItem.PaymentOptionSelection.UnitPrice)
            return false;

        // A part-pay product is accepted again only when the new unit price matches the existing
        // item's and also equals the option's TotalAmount; with a total of 120, a selection of 40
        // is refused.
        if (product.PaymentOption is PartPayInstallmentsPriceOption && paymentOptionSelection.UnitPrice != productBasketItem.PaymentOptionSelection.UnitPrice)
            return false;

        if (product.PaymentOption is PartPayInstallmentsPriceOption partPayInstallmentPriceOption &&
            paymentOptionSelection.UnitPrice != partPayInstallmentPriceOption.TotalAmount)
            return false;

        // For fixed installments, a deposit selection cannot be combined with another selection of
        // the same product, whether the deposit is the existing item or the new one.
        if (product.PaymentOption is FixedInstallmentsPriceOption)
        {
            if (productBasketItem.PaymentOptionSelection.IsDeposit || paymentOptionSelection.IsDeposit)
                return false;
        }

        return true;
    }

    /// <summary>
    /// With no variation given, the first item for this product and student matches whatever
    /// variation it holds; with a variation, its ProductVariationID must also match. Students are
    /// compared by Id here.
    /// </summary>
    public ProductBasketItem? GetProductBasketItem(QUALEDORProduct product, ProductVariationDTO? productVariation, Student student)
    {
        IEnumerable<ProductBasketItem> productBasketItems = BasketItems.OfType<ProductBasketItem>();

        ProductBasketItem? productBasketItem = productVariation == null
            ? productBasketItems.FirstOrDefault(i => i.Product.Id == product.Id && i.Student.Id == student.Id)
            : productBasketItems.FirstOrDefault(i => i.Product.Id == product.Id && i.ProductVariation != null && i.ProductVariation.ProductVariationID == productVariation.ProductVariationID && i.Student.Id == student.Id);

        return productBasketItem;
    }

    public void IncrementProductQuantity(ProductBasketItem productBasketItem)
    {
        productBasketItem.Quantity++;
        OnPropertyChanged(nameof(TotalAmount));
    }

    /// <summary>
    /// Does not bound the quantity or remove the item when it reaches zero; removal goes through
    /// RemoveBasketItem.
    /// </summary>
    public void DecrementProductQuantity(ProductBasketItem productBasketItem)
    {
        productBasketItem.Quantity--;
        OnPropertyChanged(nameof(TotalAmount));
    }

    public bool HasAccountLimitReached(QUALEDORProduct product, Student student)
    {
        // Sums quantities over all variations of the product for students sharing the ContactId. A
        // limit of zero or less counts as no limit; with a limit of 2, two items of quantity 1 in
        // different variations already reach it.
        int accountProductQuantity = BasketItems.OfType<ProductBasketItem>().Where(i => i.Product.Id == product.Id && i.Student.ContactId == student.ContactId).Sum(i => i.Quantity);
        if (product.AccountLimit > 0 && accountProductQuantity >= product.AccountLimit)
            return true;

        return false;
    }

    public bool HasMaximumAvailableQuantityReached(QUALEDORProduct product, ProductVariationDTO? productVariation, Student student)
    {
        IEnumerable<ProductBasketItem> productBasketItems = BasketItems.OfType<ProductBasketItem>();

        if (productVariation != null)
        {
            int productVariationQuantity = productBasketItems.Where(i => i.Product.Id == product.Id && i.ProductVariation != null && i.ProductVariation.ProductVariationID == productVariation.ProductVariationID && i.Student.ContactId == student.ContactId).Sum(i => i.Quantity);
            // A quantity of -1 is treated as unlimited. Otherwise the limit is reached once the
            // basket quantity equals the stock, so with 3 in stock and 3 in the basket this
            // returns true.
            if (productVariation.Quantity != -1 && productVariationQuantity >= productVariation.Quantity)
                return true;
        }
        else
        {
            // Without a variation, quantities across all variations of the product are summed
            // against AvailableQuantity.
            int productQuantity = productBasketItems.Where(i => i.Product.Id == product.Id && i.Student.ContactId == student.ContactId).Sum(i => i.Quantity);
            if (product.AvailableQuantity != -1 && productQuantity >= product.AvailableQuantity)
                return true;
        }

        return false;
    }

    public bool IsWraparoundCarePaymentInBasket(OutstandingBalanceDTO outstandingBalance, Student student)
    {
        return GetWraparoundCareBalanceBasketItem(outstandingBalance, student) != null;
    }

    /// <summary>
    /// A wraparound care item is identified by the balance's ClubID together with the student's Id,
    /// so a student holds at most one such payment per club.
    /// </summary>
    public WraparoundCareBalanceBasketItem? GetWraparoundCareBalanceBasketItem(OutstandingBalanceDTO outstandingBalance, Student student)
    {
        IEnumerable<WraparoundCareBalanceBasketItem> productBasketItems = BasketItems.OfType<WraparoundCareBalanceBasketItem>();

        return productBasketItems.FirstOrDefault(i => i.ItemId == outstandingBalance.ClubID && i.Student.Id == student.Id);
    }

    /// <summary>
    /// Throws an exception if that club and student already have an item;
    /// UpdateWraparoundCarePaymentAmount changes the amount of an existing one.
    /// </summary>
    public void AddWraparoundCarePayment(OutstandingBalanceDTO outstandingBalance, decimal amount, Student student)
    {
        if (IsWraparoundCarePaymentInBasket(outstandingBalance, student))
            throw new("");

        WraparoundCareBalanceBasketItem basketItem = new(student, outstandingBalance, amount);
        BasketItems.Add(basketItem);
        OnPropertyChanged(nameof(TotalAmount));
    }

    public void UpdateWraparoundCarePaymentAmount(OutstandingBalanceDTO outstandingBalance, decimal amount, Student student)
    {
        // Throws an exception when no item exists, rather than creating one.
        WraparoundCareBalanceBasketItem? basketItem = GetWraparoundCareBalanceBasketItem(outstandingBalance, student);
        if (basketItem == null)
            throw new("");

        basketItem.Amount = amount;
        OnPropertyChanged(nameof(TotalAmount));
    }

    public bool IsDinnerMoneyInBasket(Student student)
    {
        return GetDinnerMoneyBasketItem(student) != null;
    }

    public DinnerMoneyBasketItem? GetDinnerMoneyBasketItem(Student student)
    {
        IEnumerable<DinnerMoneyBasketItem> productBasketItems = BasketItems.OfType<DinnerMoneyBasketItem>();

        return productBasketItems.FirstOrDefault(i => i.Student.Id == student.Id);
    }

    /// <summary>
    /// Only one dinner money item exists per student, and a second call adds to it, so 10 then 5
    /// leaves a single item of 15.
    /// </summary>
    public void AddDinnerMoney(decimal amount, Student student)
    {
        if (IsDinnerMoneyInBasket(student))
        {
            DinnerMoneyBasketItem basketItem = GetDinnerMoneyBasketItem(student)!;
            basketItem.Amount += amount;
            OnPropertyChanged(nameof(TotalAmount));
        }
        else
        {
            DinnerMoneyBasketItem basketItem = new(student, amount);
            BasketItems.Add(basketItem);
            OnPropertyChanged(nameof(TotalAmount));
        }
    }

    /// <summary>
    /// Unlike AddDinnerMoney, this replaces the amount and throws an exception when the student has
    /// no item.
    /// </summary>
    public void UpdateDinnerMoneyAmount(decimal amount, Student student)
    {
        if (!IsDinnerMoneyInBasket(student))
            throw new("");

        DinnerMoneyBasketItem? basketItem = GetDinnerMoneyBasketItem(student);
        if (basketItem == null)
            throw new("");

        basketItem.Amount = amount;
        OnPropertyChanged(nameof(TotalAmount));
    }

    public bool IsClubTripInBasket(int clubId, Student student)
    {
        return BasketItems.OfType<ClubTripBasketItem>().FirstOrDefault(i => i.ClubId == clubId && i.Student.Id == student.Id) != null;
    }

    /// <summary>
    /// Throws an exception when that club is already in the basket for the student. The item keeps
    /// the expiration time and reservation id, and the countdown timer is started so the
    /// reservation can lapse out of the basket.
    /// </summary>
    public void AddClubTrip(QUALEDORAvailableClub availableClub, QUALEDORClubInformationDTO clubInfo, PaymentOptionSelection paymentOptionSelection, int expirationTime, int reservationId, Student student)
    {
        if (IsClubTripInBasket(availableClub.AvailableClubTripDTO.ClubID, student))
            throw new("Club is already in basket!");

        var clubTripBasketItem = new ClubTripBasketItem(availableClub.AvailableClubTripDTO.ClubID, clubInfo, availableClub.AvailableClubTripDTO.ClubName, "", paymentOptionSelection, student, expirationTime, reservationId);

        BasketItems.Add(clubTripBasketItem);

        // StartTimer returns at once if the timer is already running, so several club trips share
        // one timer.
        StartTimer();

        OnPropertyChanged(nameof(TotalAmount));
    }

    public bool IsInstallmentPaymentInBasket(OutstandingInstallment outstandingInstallment, OutstandingInstallmentItem outstandingInstallmentItem, Student student)
    {
        return BasketItems.OfType<InstallmentPaymentBasketItem>().FirstOrDefault(i => i.Installment.InstalmentGuid == outstandingInstallment.InstalmentGuid &&
                                                                                i.InstallmentItem.InstalmentNumber == outstandingInstallmentItem.InstalmentNumber &&
                                                                                i.Student.Id == student.Id) != null;
    }

    /// <summary>
    /// Adds the installment with an amount of zero through AddPartPayInstallmentPayment, so it gets
    /// the same duplicate check.
    /// </summary>
    public void AddInstallmentPayment(OutstandingInstallment outstandingInstallment, OutstandingInstallmentItem outstandingInstallmentItem, Student student)
    {
        AddPartPayInstallmentPayment(outstandingInstallment, outstandingInstallmentItem, decimal.Zero, student);
        OnPropertyChanged(nameof(TotalAmount));
    }

    public void AddPartPayInstallmentPayment(OutstandingInstallment outstandingInstallment, OutstandingInstallmentItem outstandingInstallmentItem, decimal amount, Student student)
    {
        // An installment is identified by the installment GUID, the instalment number and the
        // student Id; a second add of the same one throws an exception.
        if (BasketItems.OfType<InstallmentPaymentBasketItem>().FirstOrDefault(i => i.Installment.InstalmentGuid == outstandingInstallment.InstalmentGuid &&
                                                                                i.InstallmentItem.InstalmentNumber == outstandingInstallmentItem.InstalmentNumber &&
                                                                                i.Student.Id == student.Id) != null)
        {
            throw new("");
        }

        InstallmentPaymentBasketItem installmentPaymentBasketItem = new(student, outstandingInstallment, outstandingInstallmentItem, amount);
        BasketItems.Add(installmentPaymentBasketItem);
        OnPropertyChanged(nameof(TotalAmount));
    }

    public void RemoveBasketItem(ShoppingBasketItem basketItem)
    {
        // The list is built before removal so that the message still carries the removed item.
        // WeakReferenceMessenger sends synchronously, so recipients run after the item has left
        // the collection.
        List<ShoppingBasketItem> removed = [basketItem];
        BasketItems.Remove(basketItem);
        WeakReferenceMessenger.Default.Send(new BasketAction(BasketActionType.Remove, removed));
        OnPropertyChanged(nameof(BasketItems));
        OnPropertyChanged(nameof(TotalAmount));
    }

    public void EmptyBasket()
    {
        // The timer is stopped here because no timed items will remain once the collection is
        // cleared.
        if (_timer != null && _timer.IsRunning) { _timer.Stop(); }

        // The live collection, not a copy, is sent, and the send runs before Clear. Recipients can
        // therefore read the items only during the call; afterwards the same collection is empty.
        WeakReferenceMessenger.Default.Send(new BasketAction(BasketActionType.RemoveAll, BasketItems));

        BasketItems.Clear();
        OnPropertyChanged(nameof(BasketItems));
        OnPropertyChanged(nameof(TotalAmount));
    }

    #endregion

    #region Events

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Every caller here passes the property name explicitly with nameof, so the CallerMemberName
    /// default is not used.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// A running timer is left alone. A stopped or missing one is replaced by a new timer from the
    /// current Application's dispatcher, which requires Application.Current to be set.
    /// </summary>
    private void StartTimer()
    {
        if (_timer != null)
        {
            if (_timer.IsRunning)
                return;
        }

        _timer = Microsoft.Maui.Controls.Application.Current!.Dispatcher.CreateTimer();
        _timer.Interval = TimeSpan.FromSeconds(1);
        _timer.Tick += (s, e) =>
        {
            // Tick handling is posted to the main thread because it changes the observable
            // collection and item properties that UI bindings may observe.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Get a list of the expired items so that we can iterate and remove
                List<ShoppingBasketItem> basketItemsToRemove = [];
                // Removing inside this loop would modify the collection during enumeration and
                // throw, hence the separate pass. Each removal goes through RemoveBasketItem, so
                // one message is sent per expired item.
                foreach (var item in BasketItems.Where(c => c.ShouldDisplayTimer == true && c.ExpiryTimeInSeconds <= 0))
                {
                    basketItemsToRemove.Add(item);
                }
                foreach (var item in basketItemsToRemove)
                {
                    RemoveBasketItem(item);
                }

                // Stop the timer if no items left in the basket
                var basketItemsThatShouldDisplayTimer = BasketItems.Where(c => c.ShouldDisplayTimer == true && c.ExpiryTimeInSeconds > 0).Count();

                // The timer stops once no timed item has time left, including when the basket is
                // empty; the next club trip added starts a new one.
                if (basketItemsThatShouldDisplayTimer == 0)
                {
                    _timer.Stop();
                }

                // Refresh and fire timer bindable property
                foreach (var basketItemThatShouldDisplayTimer in BasketItems)
                {
                    // Every item is refreshed, timed or not, so countdown displays update once a
                    // second.
                    basketItemThatShouldDisplayTimer.RefreshTimer();
                }
            });
        };
        _timer.Start();
    }

    #endregion

}
