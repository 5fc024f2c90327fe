/*
 * Drives the store checkout screen by working out the amount due and building the ways to pay:
 * saved cards, per-student club and dinner balances, a PayPoint balance and an offline option. It
 * then sends the chosen method and the selected billing address to the checkout manager. The
 * amount and the items come either from a shopping basket or from a DirectCheckout passed in
 * through navigation, and most later steps branch on whether DirectCheckout is set. Navigation
 * parameters read in ApplyQueryAttributes pick the source or carry a message back. InitializeAsync
 * calls InitAsync to build the lists, and the tap, address and checkout commands then read and
 * update the shared selection properties.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Contracts.Store;
using ParentApp.Core.Exceptions.Store;
using ParentApp.Core.Models.Store;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Constants;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;
using AppFramework.Core.Contracts.AppServices;

namespace ParentApp.Core.PageModels.Tabs.Store;

public partial class CheckoutPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IPaymentsDataServices _paymentsDataServices;
    private readonly IBottomSheetService _bottomSheetService;
    private readonly IOrdersDataServices _ordersDataServices;
    private readonly ICheckoutManager _checkoutManager;
    private readonly ICardAddressStore _cardAddressStore;
    /// <summary>
    /// Message taken from navigation parameters in ApplyQueryAttributes; InitializeAsync shows it
    /// once and resets it to empty, and an empty value means there is nothing to show.
    /// </summary>
    private string _orderResult = "";

    /// <summary>
    /// The concrete method CheckoutAsync hands to the checkout manager: a saved card, the new-card
    /// entry, a balance transfer, the PayPoint method or an offline method, depending on the last
    /// tap.
    /// </summary>
    private PaymentMethod _selectedPaymentMethod;
    /// <summary>
    /// Top-level choices shown in the payment methods sheet; each entry's PaymentMethod type
    /// decides which of the collections below supplies the concrete method when it is tapped.
    /// </summary>
    private ObservableCollection<PaymentMethodPresentation> _paymentMethods;
    private ObservableCollection<PaymentMethod> _cardPaymentMethods;
    private ObservableCollection<PaymentMethod> _clubTransferPaymentMethods;
    private ObservableCollection<PaymentMethod> _dinnerMoneyPaymentMethods;
    /// <summary>
    /// Placeholder until InitAsync sets the card title.
    /// </summary>
    private string _selectedPaymentOptionTitle = "Please make a choice";
    private PaymentMethodType _selectedPaymentMethodType = PaymentMethodType.NotSelected;
    /// <summary>
    /// Set by InitAsync only when the PayPoint balance is above zero, otherwise left as it was.
    /// </summary>
    private PayPointPaymentMethod _payPointPaymentMethod;
    /// <summary>
    /// PaymentMethodTappedAsync keeps this true only while the card type is chosen.
    /// </summary>
    private bool _isAddRemoveButtonsVisible = true;
    public IAppEnvironment AppEnvironment { get; }
    private DirectCheckout _directCheckout;
    /// <summary>
    /// Amount due, copied by InitAsync from DirectCheckout when present, else from the basket;
    /// balances are compared with it to decide which transfer options appear.
    /// </summary>
    private decimal _totalAmount;
    /// <summary>
    /// While true, CheckoutAsync refuses to proceed without a selected address;
    /// PaymentMethodTappedAsync leaves it true only for card payments.
    /// </summary>
    private bool _isAddressDetailsRequired = true;
    private IEnumerable<SavedCardAddress> _cardAddresses;
    private IShoppingBasket _shoppingBasket;
    public PaymentMethod SelectedPaymentMethod
    {
        get => _selectedPaymentMethod;
        set
        {
            if (Equals(_selectedPaymentMethod, value))
            {
                return;
            }

            _selectedPaymentMethod = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// ObservableCollection does not override Equals, so assigning a freshly built collection
    /// always raises the change, while reassigning the same instance does not.
    /// </summary>
    public ObservableCollection<PaymentMethodPresentation> PaymentMethods
    {
        get => _paymentMethods;
        set
        {
            if (Equals(_paymentMethods, value))
            {
                return;
            }

            _paymentMethods = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<PaymentMethod> CardPaymentMethods
    {
        get => _cardPaymentMethods;
        set
        {
            if (Equals(_cardPaymentMethods, value))
            {
                return;
            }

            _cardPaymentMethods = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<PaymentMethod> ClubTransferPaymentMethods
    {
        get => _clubTransferPaymentMethods;
        set
        {
            if (Equals(_clubTransferPaymentMethods, value))
            {
                return;
            }

            _clubTransferPaymentMethods = value;
            OnPropertyChanged();
        }
    }

    public ObservableCollection<PaymentMethod> DinnerMoneyPaymentMethods
    {
        get => _dinnerMoneyPaymentMethods;
        set
        {
            if (Equals(_dinnerMoneyPaymentMethods, value))
            {
                return;
            }

            _dinnerMoneyPaymentMethods = value;
            OnPropertyChanged();
        }
    }

    public string SelectedPaymentOptionTitle
    {
        get => _selectedPaymentOptionTitle;
        set
        {
            if (string.Equals(_selectedPaymentOptionTitle, value, StringComparison.Ordinal))
            {
                return;
            }

            _selectedPaymentOptionTitle = value;
            OnPropertyChanged();
        }
    }

    public PaymentMethodType SelectedPaymentMethodType
    {
        get => _selectedPaymentMethodType;
        set
        {
            if (_selectedPaymentMethodType == value)
            {
                return;
            }

            _selectedPaymentMethodType = value;
            OnPropertyChanged();
        }
    }

    public PayPointPaymentMethod PayPointPaymentMethod
    {
        get => _payPointPaymentMethod;
        set
        {
            if (Equals(_payPointPaymentMethod, value))
            {
                return;
            }

            _payPointPaymentMethod = value;
            OnPropertyChanged();
        }
    }

    public bool IsAddRemoveButtonsVisible
    {
        get => _isAddRemoveButtonsVisible;
        set
        {
            if (_isAddRemoveButtonsVisible == value)
            {
                return;
            }

            _isAddRemoveButtonsVisible = value;
            OnPropertyChanged();
        }
    }

    public DirectCheckout DirectCheckout
    {
        get => _directCheckout;
        set
        {
            if (Equals(_directCheckout, value))
            {
                return;
            }

            _directCheckout = value;
            OnPropertyChanged();
        }
    }

    public decimal TotalAmount
    {
        get => _totalAmount;
        set
        {
            if (decimal.Equals(_totalAmount, value))
            {
                return;
            }

            _totalAmount = value;
            OnPropertyChanged();
        }
    }

    public bool IsAddressDetailsRequired
    {
        get => _isAddressDetailsRequired;
        set
        {
            if (_isAddressDetailsRequired == value)
            {
                return;
            }

            _isAddressDetailsRequired = value;
            OnPropertyChanged();
        }
    }

    public IEnumerable<SavedCardAddress> CardAddresses
    {
        get => _cardAddresses;
        set
        {
            if (Equals(_cardAddresses, value))
            {
                return;
            }

            _cardAddresses = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The basket starts as the app-wide basket from the environment; a quick-checkout parameter in
    /// ApplyQueryAttributes can replace it.
    /// </summary>
    public CheckoutPageModel(
        IPageService pageService,
        IAppEnvironment appEnvironment,
        IPaymentsDataServices paymentsDataServices,
        IBottomSheetService bottomSheetService,
        IOrdersDataServices ordersDataServices,
        ICheckoutManager checkoutManager,
        ICardAddressStore cardAddressStore)
    {
        AppEnvironment = appEnvironment;
        _pageService = pageService;
        _paymentsDataServices = paymentsDataServices;
        _bottomSheetService = bottomSheetService;
        _ordersDataServices = ordersDataServices;
        _checkoutManager = checkoutManager;
        _cardAddressStore = cardAddressStore;

        ShoppingBasket = appEnvironment.ShoppingBasket;
    }

    public IShoppingBasket ShoppingBasket
    {
        get => _shoppingBasket;
        set
        {
            if (Equals(_shoppingBasket, value))
            {
                return;
            }

            _shoppingBasket = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Only the first of four keys found is used, checked in this order: card security failure
    /// text, end-of-order result, direct checkout, quick-checkout basket. So a failure message wins
    /// over a direct checkout passed with it. Each value is cast straight to the expected type, so
    /// a value of any other type throws InvalidCastException.
    /// </summary>
    public override async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("CardSecurityPageFailed", out var cardKey))
        {
            _orderResult = (string)cardKey;
        }
        else
        {
            if (query.TryGetValue("endOrderProcessResult", out var endOrderResult))
            {
                var result = (BRANELOROrderTransactionResponseDTO)endOrderResult;
                // Only the StatusDetail text is kept; it becomes the alert InitializeAsync shows.
                _orderResult = result.StatusDetail;
            }
            else
            {
                if (query.TryGetValue("directCheckout", out var directCheckoutObject))
                {
                    DirectCheckout = (DirectCheckout)directCheckoutObject;
                }
                else
                {
                    if (query.TryGetValue("QuickCheckOutBasket", out var quickCheckoutObject))
                    {
                        // Replacing the basket here means the total, the transfer filters, the
                        // offline check and the checkout call all use this basket.
                        ShoppingBasket = (IShoppingBasket)quickCheckoutObject;
                    }
                }
            }
        }
    }

    public override async Task InitializeAsync()
    {
        try
        {
            // InitAsync runs only while the base class reports the page as not initialized. The
            // saved addresses below are reloaded on every call, so an address added or edited on
            // the address page appears when this page shows again.
            if (!IsInitialized)
            {
                await InitAsync();
            }

            CardAddresses = await _cardAddressStore.GetSavedCardAddressesAsync();
            if (!string.IsNullOrEmpty(_orderResult))
            {
                // Waits one second before dismissing the progress indicator and showing the stored
                // message; clearing it afterwards makes it appear only once.
                await Task.Delay(1000);
                _pageService.DismissProgressHUD();
                await _pageService.DisplayAlert("", _orderResult, "OK");
                _orderResult = "";
            }
        }
        catch (Exception e)
        {
            // Any failure, including one thrown inside InitAsync, is only logged, and the page
            // keeps whatever lists were built so far.
            LogException(e);
        }
    }

    /// <summary>
    /// Rebuilds every payment collection from scratch and then resets the selection to card
    /// payment, so it can be rerun after a card is deleted.
    /// </summary>
    public async Task InitAsync()
    {
        if (DirectCheckout != null)
        {
            TotalAmount = DirectCheckout.TotalAmount;
        }
        else
        {
            TotalAmount = ShoppingBasket.TotalAmount;
        }

        CardPaymentMethods = new ObservableCollection<PaymentMethod>();
        // The handler is attached to the new collection each run, so every Add raises a
        // CardPaymentMethods change and bound counts update.
        CardPaymentMethods.CollectionChanged += (sender, args) => { OnPropertyChanged("CardPaymentMethods"); };
        var userSavedCardsDTO = await _paymentsDataServices.GetUserCardDetailsAsync();
        // A null or empty card list skips straight to the new-card entry.
        if (userSavedCardsDTO.CardsList != null && userSavedCardsDTO.CardsList.Count > 0)
        {
            foreach (var card in userSavedCardsDTO.CardsList)
            {
                var cardName = "";
                // Card types 1 and 2 map to their own image file names; any other value falls back
                // to the third.
                switch (card.CardType)
                {
                    case 1:
                        cardName = "visa.png";
                        break;
                    case 2:
                        cardName = "americanExpress.png";
                        break;
                    default:
                        cardName = "masterCard.jpg";
                        break;
                }

                var paymentMethod = new SavedCardPaymentMethod
                {
                    UserCardId = card.UserCardDetailID,
                    TokenId = card.TokenID,
                    CardHolderName = card.CardHolderName,
                    CardNumber = $"{cardName} ending in {card.CardNumber}",
                    CardType = card.CardType,
                    ExpiryDate = new DateTime(card.ExpiryYear, card.ExpiryMonth, 1)

                };
                // Two-digit years are read as 2000s: 25 becomes 2025, while 2025 stays as is. The
                // date is the first day of the expiry month and replaces the ExpiryDate set in the
                // initializer.
                var year = card.ExpiryYear < 100 ? card.ExpiryYear + 2000 : card.ExpiryYear;
                paymentMethod.ExpiryDate = new DateTime(year, card.ExpiryMonth, 1);
                CardPaymentMethods.Add(paymentMethod);
            }
        }

        // Appended after the saved cards in every run, so CardPaymentMethods is never empty and
        // First() below finds an item; with no saved cards this entry becomes the default
        // selection.
        CardPaymentMethods.Add(new NewCardPaymentMethod());
        ClubTransferPaymentMethods = new ObservableCollection<PaymentMethod>();
        DinnerMoneyPaymentMethods = new ObservableCollection<PaymentMethod>();
        var balances = await _paymentsDataServices.GetBalancesAsync();
        if (balances != null && balances.Count > 0)
        {
            foreach (var balanceDto in balances)
            {
                // A club id of 0 marks a student's dinner money balance rather than a club
                // balance.
                var balanceTransferPaymentMethod = new BalanceTransferPaymentMethod
                {
                    StudentId = balanceDto.StudentID,
                    StudentName = $"{balanceDto.FirstName} {balanceDto.LastName}",
                    ClubId = balanceDto.ClubID,
                    ClubName = balanceDto.ClubName,
                    IsDinnerMoneyBalance = balanceDto.ClubID == 0
                };
                // Dinner money entries show a fixed label in place of the club name and use the
                // dinner balance; club entries use the club balance.
                balanceTransferPaymentMethod.ClubName = balanceTransferPaymentMethod.IsDinnerMoneyBalance
                    ? "Dinner Money for"
                    : balanceTransferPaymentMethod.ClubName;
                balanceTransferPaymentMethod.Balance = balanceTransferPaymentMethod.IsDinnerMoneyBalance
                    ? balanceDto.DinnerBalance:balanceDto.ClubBalance;
                // A balance that cannot cover the whole amount is not offered: with a total of
                // 12.50, a balance of 10.00 is skipped while 12.50 is kept.
                if (balanceTransferPaymentMethod.Balance < TotalAmount)
                {
                    continue;
                }
                if (balanceTransferPaymentMethod.IsDinnerMoneyBalance)
                {
                    // Dinner money is offered for any direct checkout, or for a basket holding no
                    // dinner money item for that same student, so a student's dinner balance is
                    // not offered to pay for that student's own dinner money item.
                    if (DirectCheckout != null || ShoppingBasket.BasketItems.OfType<DinnerMoneyBasketItem>()
                            .FirstOrDefault(i => i.Student.Id == balanceTransferPaymentMethod.StudentId) == null)
                    {
                        DinnerMoneyPaymentMethods.Add(balanceTransferPaymentMethod);
                    }
                }
                else
                {
                    // A club balance is hidden when the basket holds a wraparound care balance
                    // item for the same club and student; this check reads the basket even when
                    // DirectCheckout is set.
                    if (ShoppingBasket.BasketItems.OfType<WraparoundCareBalanceBasketItem>().FirstOrDefault(i =>
                            i.ItemId == balanceTransferPaymentMethod.ClubId &&
                            i.Student.Id == balanceTransferPaymentMethod.StudentId) == null)
                    {
                        ClubTransferPaymentMethods.Add(balanceTransferPaymentMethod);
                    }
                }
            }
        }

        // The PayPoint balance is fetched separately from the per-student balances.
        var balance = await _paymentsDataServices.GetPayPointBalanceAsync();
        if (balance > 0)
        {
            var payPointPaymentMethod = new PayPointPaymentMethod
            {
                Balance = balance
            };
            PayPointPaymentMethod = payPointPaymentMethod;
        }

        // The card entry is always added first, and the final block relies on that order to mark
        // it selected.
        PaymentMethods = new ObservableCollection<PaymentMethodPresentation>();
        var cards = new PaymentMethodPresentation();
        cards.Title = "Credit Card";
        cards.PaymentMethod = PaymentMethodType.Card;
        cards.Description =  CardPaymentMethods.Count == 0 ? "No saved cards" : $"{CardPaymentMethods.Count} credit card available";
        cards.IsDescriptionVisible = true;
        PaymentMethods.Add(cards);
        // Transfer entries are added only when their collection is non-empty, which is what lets
        // PaymentMethodTappedAsync call First() on them.
        if (balances != null && balances.Count > 0)
        {
            if (ClubTransferPaymentMethods.Count > 0)
            {
                var balanceBasedItem = new PaymentMethodPresentation
                {
                    Title = "Transfer Club",
                    Description = $"{ClubTransferPaymentMethods.Count} club available",
                    IsDescriptionVisible = true,
                    PaymentMethod = PaymentMethodType.ClubTransfer
                };
                PaymentMethods.Add(balanceBasedItem);
            }

            if (DinnerMoneyPaymentMethods.Count > 0)
            {
                var balanceBasedItem = new PaymentMethodPresentation
                {
                    Title = "Transfer Dinner Money",
                    Description = $"{DinnerMoneyPaymentMethods.Count} dinner balance available",
                    IsDescriptionVisible = true,
                    PaymentMethod = PaymentMethodType.DinnerMoney
                };
                PaymentMethods.Add(balanceBasedItem);
            }
        }

        // The PayPoint entry needs the balance strictly above the total, so 12.50 against 12.50 is
        // not listed, whereas club and dinner balances equal to the total are kept.
        if (balance > 0 && balance > TotalAmount)
        {
            var payPointBasedItem = new PaymentMethodPresentation
            {
                Title = "PayPoint Balance",
                Description = $"Available balance £{balance}",
                PaymentMethod = PaymentMethodType.PayPoint,
                IsDescriptionVisible = true
            };
            PaymentMethods.Add(payPointBasedItem);
        }

        // Offline payment is never offered for a direct checkout. For a basket it needs the school
        // setting on and every item allowing offline payment; an empty basket passes the item
        // check.
        if (DirectCheckout == null)
        {
            if (AppEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentConfiguration_EnableOfflinePurchases &&
                ShoppingBasket.BasketItems.FirstOrDefault(i => !i.IsOfflinePaymentEnabled) == null)
            {
                PaymentMethods.Add(new PaymentMethodPresentation
                {
                    Title = "Offline Payment",
                    Description = AppEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentConfiguration_EnableOfflinePurchaseMessage,
                    PaymentMethod = PaymentMethodType.Offline
                });
            }
        }

        // Marks the card entry and picks the first card method on each run, including the rerun
        // after a card is deleted.
        PaymentMethods.First().IsSelected = true;
        SelectedPaymentOptionTitle = "Pay by Card";
        SelectedPaymentMethod = CardPaymentMethods.First();
        SelectedPaymentMethodType = PaymentMethodType.Card;

    }

    /// <summary>
    /// Acts only when the current selection is a saved card and the user confirms; the new-card
    /// entry and other methods are ignored.
    /// </summary>
    [RelayCommand]
    private async Task DeleteSavedCardAsync()
    {
        if (SelectedPaymentMethod is SavedCardPaymentMethod paym)
        {
            if (await _pageService.DisplayAlert("", "Are you sure to delete saved card?", "Delete", "No"))
            {
                _pageService.DisplayProgressHUD("");
                await _paymentsDataServices.DeleteUserCardAsync(paym.UserCardId);
                // Reloads the payment methods so the deleted card disappears from the list before
                // the progress indicator is dismissed (InitializeAsync reloads them only on the
                // first run).
                await InitAsync();
                _pageService.DismissProgressHUD();
            }
        }
    }

    /// <summary>
    /// Passes this instance to the sheet, so the sheet shows the same PaymentMethods collection and
    /// calls the tap command below.
    /// </summary>
    [RelayCommand]
    private async Task DisplayPaymentMethodsAsync()
    {
        await _bottomSheetService.ShowBottomSheetAsync<CheckoutPageModel>("PaymentMethodsView",this);
    }

    [RelayCommand]
    private async Task PaymentMethodTappedAsync(PaymentMethodPresentation paymentMethodPresentation)
    {
        // Clears every entry first so the tapped one ends up the only one marked.
        foreach (var pm in PaymentMethods)
        {
            pm.IsSelected = false;
        }

        paymentMethodPresentation.IsSelected = true;
        SelectedPaymentMethodType = paymentMethodPresentation.PaymentMethod;
        IsAddRemoveButtonsVisible = paymentMethodPresentation.PaymentMethod == PaymentMethodType.Card;
        // Reset for every type and set back to true only in the card case, so transfers, PayPoint
        // and offline payments need no address.
        IsAddressDetailsRequired = false;
        switch (paymentMethodPresentation.PaymentMethod)
        {
            case PaymentMethodType.Card:
                SelectedPaymentOptionTitle = "Pay by Card";
                SelectedPaymentMethod = CardPaymentMethods.First();
                IsAddressDetailsRequired = true;
                break;
            case PaymentMethodType.ClubTransfer:
                SelectedPaymentOptionTitle = "Club Transfer";
                SelectedPaymentMethod = ClubTransferPaymentMethods.First();
                break;
            case PaymentMethodType.DinnerMoney:
                SelectedPaymentOptionTitle = "Dinner Money";
                SelectedPaymentMethod = DinnerMoneyPaymentMethods.First();
                break;
            case PaymentMethodType.PayPoint:
                SelectedPaymentOptionTitle = "PayPoint";
                SelectedPaymentMethod = PayPointPaymentMethod;
                break;
            // A new OfflinePaymentMethod is created on each tap.
            case PaymentMethodType.Offline:
                SelectedPaymentOptionTitle = "Cash - Offline";
                SelectedPaymentMethod = new OfflinePaymentMethod();
                break;
        }

        // The sheet is closed only after the selection properties have been updated.
        await _bottomSheetService.DismissAsync();
    }

    [RelayCommand]
    private async Task CheckoutAsync()
    {
        try
        {
            // With the school's online payment module off, the command returns silently with no
            // message.
            if (!AppEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentModuleEnabled)
            {
                return;
            }

            if (DirectCheckout != null)
            {
                // The £1 minimum is checked on the amount being paid: 0.99 is refused and 1.00
                // proceeds.
                if (DirectCheckout.TotalAmount < 1)
                {
                    await _pageService.DisplayAlert("",
                        "Your basket total is less than a pound, you cannot proceed to payment unless it is equal or above £1.00",
                        "OK");
                    return;
                }
            }
            else
            {
                // A basket emptied since the page opened shows a message and leaves this page
                // instead of checking out.
                if (ShoppingBasket.BasketItems.Count == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("", "Items removed from cart.", "OK");
                    await _pageService.PopAsync();
                    return;
                }

                if (ShoppingBasket.TotalAmount < 1)
                {
                    await _pageService.DisplayAlert("",
                        "Your basket total is less than a pound, you cannot proceed to payment unless it is equal or above £1.00",
                        "OK");
                    return;
                }
            }

            if (SelectedPaymentMethod == null)
            {
                await _pageService.DisplayAlert("AppResources.Checkout_Alert_Title_SelectPaymentMethod",
                    "AppResources.Checkout_Alert_Message_SelectPaymentMethod",
                    "OK");
                return;
            }
            // With no address selected cardAddress is null; that passes only when
            // IsAddressDetailsRequired is false, and null is then given to the manager.
            var cardAddress = CardAddresses.FirstOrDefault(a => a.IsSelected);
            if (IsAddressDetailsRequired && cardAddress == null)
            {
                await _pageService.DisplayAlert("", "You should select an address.",
                    "OK");
                return;
            }
            // Shown before the manager call; the progress indicator is dismissed after the call or
            // in either catch block.
            _pageService.DisplayProgressHUD();
            CheckoutResult checkoutResult;
            if (DirectCheckout == null)
            {
                checkoutResult = await _checkoutManager.CheckoutAsync(ShoppingBasket, SelectedPaymentMethod, cardAddress);
            }
            else
            {
                checkoutResult = await _checkoutManager.CheckoutAsync(DirectCheckout, SelectedPaymentMethod, cardAddress);
            }

            _pageService.DismissProgressHUD();
            // The next page receives the result under the "CheckoutResult" key.
            var keyValuePairs = new Dictionary<string, object>
            {
                { "CheckoutResult", checkoutResult }
            };

            // Only success and bank authentication navigate; any other result type leaves the user
            // on this page with no message.
            switch (checkoutResult.CheckoutResultType)
            {
                case CheckoutResultType.Success:
                    await _pageService.NavigateToAsync("/" + BRANELORNavigationRoute.OrderConfirmation,
                        keyValuePairs);
                    break;
                case CheckoutResultType.BankRequiresAuthentication:
                    await _pageService.NavigateToAsync("/" + BRANELORNavigationRoute.CardSecurity,
                        keyValuePairs);
                    break;
            }
        }
        catch (OutOfStockException ex)
        {
            // Caught before the general handler so out-of-stock gets its own message and the
            // basket is emptied.
            Logger.Error(ex, "CheckoutAsync failed");
            // This empties the basket being checked out, which is a quick-checkout basket when
            // one was passed in.
            ShoppingBasket.EmptyBasket();
            _pageService.DismissProgressHUD();
            await _pageService.DisplayAlert("",
                "Items are not available at the moment, and removed from your basket", "OK");
        }
        catch (Exception ex)
        {
            // Any other failure shows the exception's own message text to the user.
            _pageService.DismissProgressHUD();
            await _pageService.DisplayAlert("", ex.Message, "OK");
        }
    }

    [RelayCommand]
    private async Task PresentUpdateAddressAsync(SavedCardAddress cardAddress)
    {
        // The address to edit is passed under the "CardAddress" key; PresentNewAddressSheetAsync
        // opens the same route with no parameters.
        var keyValuePairs = new Dictionary<string, object>
        {
            { "CardAddress",cardAddress}
        };
        await _pageService.NavigateToAsync(BRANELORNavigationRoute.CardAddress,keyValuePairs);
    }

    [RelayCommand]
    private async Task PresentNewAddressSheetAsync()
    {
        await _pageService.NavigateToAsync(BRANELORNavigationRoute.CardAddress);
    }

    [RelayCommand]
    private async Task SelectAddressAsync(SavedCardAddress savedCardAddress)
    {
        // Every address is cleared and saved before the chosen one is marked and saved, so
        // afterwards only that one is selected, which is what CheckoutAsync looks for.
        foreach (var cardAddress in CardAddresses)
        {
            cardAddress.IsSelected = false;
            await _cardAddressStore.UpdateSavedCardAddressAsync(cardAddress);
        }
        savedCardAddress.IsSelected = true;
        await _cardAddressStore.UpdateSavedCardAddressAsync(savedCardAddress);
        // Reloads from the store so the bound list shows the saved selection flags.
        CardAddresses = await _cardAddressStore.GetSavedCardAddressesAsync();
    }
}
