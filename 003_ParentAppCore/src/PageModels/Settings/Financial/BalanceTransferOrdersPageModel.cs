/*
 * Turns the student balances handed in through navigation into selectable payment methods and
 * shows the user's five newest orders paid by transfer. ApplyQueryAttributes stores the balances,
 * and InitializeAsync relies on that stored collection. InitializeAsync builds the payment methods
 * first, then fetches and filters orders, and only then works out the empty state from both lists.
 * Two commands then navigate onwards: one to the order details for a tapped order, the other to
 * the full orders list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;

namespace ParentApp.Core.PageModels.Settings.Financial;

public partial class BalanceTransferOrdersPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IOrdersDataServices _ordersDataServices;
    /// <summary>
    /// Holds the whole order response fetched in InitializeAsync so that NavigateOrderDetailsAsync
    /// can pass it on; it stays null until that fetch succeeds.
    /// </summary>
    private UserOrdersDTO _userOrdersDTO;

    private ObservableCollection<PaymentMethod> _paymentMethods = new ObservableCollection<PaymentMethod>();
    public ObservableCollection<PaymentMethod> PaymentMethods
    {
        get => _paymentMethods;
        set => SetProperty(ref _paymentMethods, value);
    }

    private PaymentMethod _selectedPaymentMethod;
    public PaymentMethod SelectedPaymentMethod
    {
        get => _selectedPaymentMethod;
        set => SetProperty(ref _selectedPaymentMethod, value);
    }

    private ICollection<OrderDTO> _recentOrders;
    public ICollection<OrderDTO> RecentOrders
    {
        get => _recentOrders;
        set => SetProperty(ref _recentOrders, value);
    }

    /// <summary>
    /// Filled only from the navigation query and read only by PopulateAvailableBalances.
    /// </summary>
    private ICollection<BalanceDTO> _balances;

    private bool _isNoDataAvailable;
    public bool IsNoDataAvailable
    {
        get => _isNoDataAvailable;
        set
        {
            // Skips the change notification when the value is unchanged, the same way SetProperty
            // does for the other properties.
            if (_isNoDataAvailable == value)
            {
                return;
            }

            _isNoDataAvailable = value;
            OnPropertyChanged(nameof(IsNoDataAvailable));
        }
    }

    public BalanceTransferOrdersPageModel(IPageService pageService, IOrdersDataServices ordersDataServices)
    {
        _pageService = pageService;
        _ordersDataServices = ordersDataServices;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Expects the query to contain a "balances" entry holding an ICollection<BalanceDTO>; a
        // missing key throws KeyNotFoundException and any other type fails the cast.
        _balances = (ICollection<BalanceDTO>)query["balances"];
    }

    public override async Task InitializeAsync()
    {
        try
        {
            // Balances are built before the orders are loaded so that PaymentMethods is already
            // filled when IsNoDataAvailable is computed below.
            await PopulateAvailableBalances();

            _userOrdersDTO = await _ordersDataServices.OrdersByUserAsync(null);
            // Equals is case-sensitive, so only orders whose PaymentMethod is exactly "Transfer"
            // are kept; for example, 8 such orders give the 5 with the latest OrderDate, newest
            // first.
            RecentOrders = _userOrdersDTO.Orders
                .Where(o => o.PaymentMethod.Equals("Transfer"))
                .OrderByDescending(o => o.OrderDate)
                .Take(5)
                .ToList();

            // The empty state appears only when there are no recent orders and no payment methods;
            // either list alone hides it.
            IsNoDataAvailable = !RecentOrders.Any() && !PaymentMethods.Any();
        }
        catch (Exception ex)
        {
            // A failure is logged and not rethrown, so RecentOrders and IsNoDataAvailable keep
            // whatever values they had.
            LogException(ex, null);
        }
    }

    private async Task PopulateAvailableBalances()
    {
        try
        {
            if (_balances != null && _balances.Count > 0)
            {
                foreach (var balance in _balances)
                {
                    // Balance takes its value from one of two fields, chosen by the flag; for
                    // example, with IsDinnerMoneyBalance true and DinnerBalance 12.50, Balance is
                    // 12.50 and ClubBalance is ignored.
                    var paymentMethod = new BalanceTransferPaymentMethod
                    {
                        StudentId = balance.StudentID,
                        StudentName = balance.StudentName,
                        ClubId = balance.ClubID,
                        ClubName = balance.ClubName,
                        IsDinnerMoneyBalance = balance.IsDinnerMoneyBalance,
                        Balance = balance.IsDinnerMoneyBalance ? balance.DinnerBalance : balance.ClubBalance
                    };
                    // For dinner money entries, the fixed label overwrites the club name copied
                    // just above.
                    paymentMethod.ClubName = paymentMethod.IsDinnerMoneyBalance ? "Dinner Money for" : paymentMethod.ClubName;
                    
                    // Balances of zero or below are never offered as payment methods.
                    if (paymentMethod.Balance > 0)
                    {
                        PaymentMethods.Add(paymentMethod);
                    }
                }
                // Selects the first positive balance by default, in the order the balances
                // arrived.
                SelectedPaymentMethod = PaymentMethods.First();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    [RelayCommand]
    private async Task NavigateOrderDetailsAsync(OrderDTO orderDTO)
    {
        // Passes the tapped order together with the full fetched response, not only the five
        // orders on screen.
        var queryAttributes = new Dictionary<string, object>
            {
                {"orderDTO", orderDTO},
                {"userOrdersDTO", _userOrdersDTO}
            };

        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.OrderDetails}", queryAttributes);
    }

    [RelayCommand]
    private async Task NavigateOrdersAsync()
    {
        await _pageService.NavigateToAsync(BRANELORNavigationRoute.Orders, default);
    }
}
