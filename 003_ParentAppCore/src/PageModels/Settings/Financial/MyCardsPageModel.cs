/*
 * Loads the parent's saved cards from the payments service, turns each into a
 * SavedCardPaymentMethod and sizes the card list from their count, then loads the user's orders
 * and keeps the five newest paid by card. Deleting goes through a bottom sheet:
 * PresentDeleteCardAsync stores the chosen card in DeleteCardModel and shows the sheet with this
 * page model. The delete command then removes that card, dismisses the sheet and reloads
 * everything. Failures while loading or deleting are only logged, leaving whatever values were
 * already set.
 */
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Core.PageModels.Settings.Financial;

/// <summary>
/// Shows the parent's saved cards and the latest card orders; a saved card can be deleted through
/// the RemoveCardView sheet.
/// </summary>
public partial class MyCardsPageModel : PageModelBase
{
	private readonly IPageService _pageService;
	private readonly IBottomSheetService _bottomSheetService;
	private readonly IPaymentsDataServices _paymentsDataServices;
	private readonly IOrdersDataServices _ordersDataServices;

	/// <summary>
	/// Kept from the last load so that order details can be opened with the whole order set as well
	/// as the tapped order.
	/// </summary>
	private UserOrdersDTO? _userOrdersDTO;
	private ICollection<SavedCardPaymentMethod>? _savedCards;
	private double _cardsStackHeight;
	private bool _isNoCardsMessageVisible;
	private ICollection<OrderDTO>? _recentOrders;
	private SavedCardPaymentMethod? _deleteCardModel;

	public ICollection<SavedCardPaymentMethod>? SavedCards
	{
		get => _savedCards;
		set
		{
			// Equals on a list compares references, so a change is raised only when a new
			// collection is assigned, which each load does.
			if (Equals(_savedCards, value)) return;
			_savedCards = value;
			OnPropertyChanged();
		}
	}

	public double CardsStackHeight
	{
		get => _cardsStackHeight;
		set
		{
			if (_cardsStackHeight.Equals(value)) return;
			_cardsStackHeight = value;
			OnPropertyChanged();
		}
	}

	public bool IsNoCardsMessageVisible
	{
		get => _isNoCardsMessageVisible;
		set
		{
			if (_isNoCardsMessageVisible == value) return;
			_isNoCardsMessageVisible = value;
			OnPropertyChanged();
		}
	}

	public ICollection<OrderDTO>? RecentOrders
	{
		get => _recentOrders;
		set
		{
			if (Equals(_recentOrders, value)) return;
			_recentOrders = value;
			OnPropertyChanged();
		}
	}

	/// <summary>
	/// The card shown in the RemoveCardView sheet.
	/// </summary>
	public SavedCardPaymentMethod? DeleteCardModel
	{
		get => _deleteCardModel;
		set
		{
			if (Equals(_deleteCardModel, value)) return;
			_deleteCardModel = value;
			OnPropertyChanged();
		}
	}

	public MyCardsPageModel(
		IPageService pageService,
		IBottomSheetService bottomSheetService,
		IPaymentsDataServices paymentsDataServices,
		IOrdersDataServices ordersDataServices)
	{
		_pageService = pageService;
		_bottomSheetService = bottomSheetService;
		_paymentsDataServices = paymentsDataServices;
		_ordersDataServices = ordersDataServices;
	}

	public override async Task InitializeAsync()
	{
		try
		{
			var userSavedCardsDTO = await _paymentsDataServices.GetUserCardDetailsAsync();
			var savedCards = new List<SavedCardPaymentMethod>();
			// A missing CardsList is read as empty, which leads to the no-cards message rather
			// than a failure.
			foreach (var card in userSavedCardsDTO.CardsList ?? new())
			{
				// Two-digit years are taken as 2000-based, as on the checkout page.
				var year = card.ExpiryYear < 100 ? card.ExpiryYear + 2000 : card.ExpiryYear;
				// ExpiryDate is the first day of the expiry month; a month outside 1 to 12 makes
				// the DateTime constructor throw, which ends the load in the catch below.
				savedCards.Add(new SavedCardPaymentMethod
				{
					UserCardId = card.UserCardDetailID,
					TokenId = card.TokenID,
					CardHolderName = card.CardHolderName,
					// Only the last digits; the page supplies the masked groups.
					CardNumber = card.CardNumber,
					CardType = card.CardType,
					ExpiryDate = new DateTime(year, card.ExpiryMonth, 1)
				});
			}

			SavedCards = savedCards;
			// True only for zero cards, where the height below is 0; with three cards the height
			// is 3 × 72 = 216.
			IsNoCardsMessageVisible = savedCards.Count == 0;
			// One card row is 64 high with 8 between rows.
			CardsStackHeight = savedCards.Count * 72;

			// Loaded after the cards are set, so a failure here still leaves the card list shown.
			_userOrdersDTO = await _ordersDataServices.OrdersByUserAsync();
			// The five newest card orders; "Card" is the payment method name the orders filter uses.
			RecentOrders = _userOrdersDTO.Orders
				.Where(o => o.PaymentMethod.Equals("Card"))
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
		// _userOrdersDTO comes from the same load that fills RecentOrders, the list the tapped
		// order is taken from.
		var navigationParameters = new Dictionary<string, object>
		{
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
	private async Task PresentDeleteCardAsync(SavedCardPaymentMethod card)
	{
		// Set before the sheet opens, because the sheet receives this page model and shows this
		// card.
		DeleteCardModel = card;
		await _bottomSheetService.ShowBottomSheetAsync<MyCardsPageModel>("RemoveCardView", this);
	}

	[RelayCommand]
	private async Task DeleteCardAsync()
	{
		try
		{
			_pageService.DisplayProgressHUD("");
			// Uses the card stored by PresentDeleteCardAsync; the progress HUD is dismissed in
			// finally whether the deletion succeeds or throws.
			await _paymentsDataServices.DeleteUserCardAsync(DeleteCardModel.UserCardId);
			await _bottomSheetService.DismissAsync();
			// Reloads so the deleted card disappears from the list.
			await InitializeAsyncCommand.ExecuteAsync(null);
		}
		catch (Exception ex)
		{
			LogException(ex);
		}
		finally
		{
			_pageService.DismissProgressHUD();
		}
	}

	[RelayCommand]
	private async Task CancelDeleteCardAsync()
	{
		// Closes the sheet without calling the service; DeleteCardModel keeps the card until
		// another one is presented.
		await _bottomSheetService.DismissAsync();
	}
}
