/*
 * Shows the PayPoint balance handed in through navigation query attributes, with
 * PaymentMethodsPageModel supplying it. InitializeAsync then fetches the user's orders and keeps
 * the whole result. It shows up to five of the newest PayPoint orders. The stored result is passed
 * on when opening an order's details, so details navigation depends on initialisation having
 * succeeded first.
 */
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Core.PageModels.Settings.Financial;

/// <summary>
/// Shows the PayPoint balance and a summary of the most recent PayPoint orders.
/// </summary>
public partial class PayPointOrdersPageModel : PageModelBase
{
	private readonly IPageService _pageService;
	private readonly IOrdersDataServices _ordersDataServices;

	private UserOrdersDTO? _userOrdersDTO;
	private decimal _payPointBalance;
	private ICollection<OrderDTO>? _recentOrders;

	public decimal PayPointBalance
	{
		get => _payPointBalance;
		set
		{
			// decimal.Equals compares by value, so 1.0 and 1.00 count as equal and raise no
			// notification.
			if (decimal.Equals(_payPointBalance, value)) return;
			_payPointBalance = value;
			OnPropertyChanged();
		}
	}

	public ICollection<OrderDTO>? RecentOrders
	{
		get => _recentOrders;
		set
		{
			// For the List built in InitializeAsync this is reference equality, so each reload
			// raises a notification even when the items are the same.
			if (Equals(_recentOrders, value)) return;
			_recentOrders = value;
			OnPropertyChanged();
		}
	}

	public PayPointOrdersPageModel(IPageService pageService, IOrdersDataServices ordersDataServices)
	{
		_pageService = pageService;
		_ordersDataServices = ordersDataServices;
	}

	public override void ApplyQueryAttributes(IDictionary<string, object> query)
	{
		// The key must be present and hold a boxed decimal. Otherwise the indexer or the unboxing
		// cast throws.
		PayPointBalance = (decimal)query["PayPointBalance"];
	}

	public override async Task InitializeAsync()
	{
		try
		{
			// Kept in a field because NavigateOrderDetailsAsync passes it on to the details page.
			_userOrdersDTO = await _ordersDataServices.OrdersByUserAsync();
			// The filter needs an exact, case-sensitive "PayPoint" match. Orders are sorted newest
			// first, and at most five are kept. For example, eight PayPoint orders give the five
			// most recent, while three give all three.
			RecentOrders = _userOrdersDTO.Orders
				.Where(o => o.PaymentMethod.Equals("PayPoint"))
				.OrderByDescending(o => o.OrderDate)
				.Take(5)
				.ToList();
		}
		catch (Exception ex)
		{
			LogException(ex);
		}
	}

	[RelayCommand]
	private async Task NavigateOrderDetailsAsync(OrderDTO order)
	{
		var navigationParameters = new Dictionary<string, object>
		{
			{ "command", "userOrders" },
			{ "orderDTO", order },
			{ "userOrdersDTO", _userOrdersDTO! }
		};
		await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.OrderDetails}", navigationParameters);
	}

	[RelayCommand]
	private async Task NavigateOrdersAsync()
	{
		await _pageService.NavigateToAsync(BRANELORNavigationRoute.Orders);
	}

	[RelayCommand]
	private async Task NavigatePayPointBarcodeAsync()
	{
		await _pageService.NavigateToAsync(BRANELORNavigationRoute.PayPointAccount);
	}
}
