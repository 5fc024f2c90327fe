/*
 * Builds the Payment Methods summary page. The PayPoint-enabled flag is read from the school
 * configuration when the model is constructed. InitializeAsync then awaits three calls in order,
 * for saved cards, the PayPoint balance and club balances, and turns each result into chip text or
 * bound values. An exception in any call is logged and skips the remaining calls, so later
 * properties keep their previous values. NavigateAsync chooses a route by string key and passes
 * the balance or the unfiltered balances list along where needed.
 */
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;

namespace ParentApp.Core.PageModels.Settings.Financial;

/// <summary>
/// Entry page for the Payment Methods module.
/// Shows PayPoint balance, club balances, saved card count, and navigation to sub-pages.
/// </summary>
public partial class PaymentMethodsPageModel : PageModelBase
{
	private readonly IPageService _pageService;
	private readonly IAppEnvironment _appEnvironment;
	private readonly IPaymentsDataServices _paymentsDataServices;

	private UserSavedCardsDTO? _userSavedCardsDTO;
	/// <summary>
	/// Unfiltered service result, kept separate from the filtered ClubBalances so balance transfer
	/// receives every entry.
	/// </summary>
	private ICollection<BalanceDTO>? _balances;
	private decimal _payPointBalance;
	private bool _isPayPointEnabled;
	private List<BalanceDTO>? _clubBalances;
	private string? _cardsChipText;
	private string? _clubBalancesChipText;

	public decimal PayPointBalance
	{
		get => _payPointBalance;
		set
		{
			if (decimal.Equals(_payPointBalance, value)) return;
			_payPointBalance = value;
			OnPropertyChanged();
		}
	}

	public bool IsPayPointEnabled
	{
		get => _isPayPointEnabled;
		set
		{
			if (_isPayPointEnabled == value) return;
			_isPayPointEnabled = value;
			OnPropertyChanged();
		}
	}

	public List<BalanceDTO>? ClubBalances
	{
		get => _clubBalances;
		set
		{
			if (Equals(_clubBalances, value)) return;
			_clubBalances = value;
			OnPropertyChanged();
		}
	}

	public string? CardsChipText
	{
		get => _cardsChipText;
		set
		{
			if (string.Equals(_cardsChipText, value, StringComparison.Ordinal)) return;
			_cardsChipText = value;
			OnPropertyChanged();
		}
	}

	public string? ClubBalancesChipText
	{
		get => _clubBalancesChipText;
		set
		{
			if (string.Equals(_clubBalancesChipText, value, StringComparison.Ordinal)) return;
			_clubBalancesChipText = value;
			OnPropertyChanged();
		}
	}

	public PaymentMethodsPageModel(
		IPageService pageService,
		IAppEnvironment appEnvironment,
		IPaymentsDataServices paymentsDataServices)
	{
		_pageService = pageService;
		_appEnvironment = appEnvironment;
		_paymentsDataServices = paymentsDataServices;

		// Read once here and not refreshed elsewhere in this class.
		IsPayPointEnabled = _appEnvironment.SchoolConfiguration.QUALEDORPayPointEnabled;
	}

	public override async Task InitializeAsync()
	{
		try
		{
			_userSavedCardsDTO = await _paymentsDataServices.GetUserCardDetailsAsync();

			if (_userSavedCardsDTO.CardsList != null && _userSavedCardsDTO.CardsList.Count > 0)
			{
				// Singular and plural wording: one card gives "1 Card" and three give "3 Cards". A
				// null or empty list falls to "No saved cards".
				CardsChipText = _userSavedCardsDTO.CardsList.Count == 1 ? "1 Card" : $"{_userSavedCardsDTO.CardsList.Count} Cards";
			}
			else
			{
				CardsChipText = "No saved cards";
			}

			var payPointBalance = await _paymentsDataServices.GetPayPointBalanceAsync();
			// Only a positive balance is assigned. Zero or a negative value leaves PayPointBalance
			// at its previous value, which is 0 initially.
			if (payPointBalance > 0)
			{
				PayPointBalance = payPointBalance;
			}

			_balances = await _paymentsDataServices.GetBalancesAsync();
			if (_balances == null || _balances.Count == 0)
			{
				// In this branch ClubBalances is not assigned and keeps whatever it held before.
				ClubBalancesChipText = "No balance available";
			}
			else
			{
				// An entry is kept when either balance is positive. For example, ClubBalance 0
				// with DinnerBalance 2.50 stays, while 0 and 0 is dropped. If every entry is
				// dropped, ClubBalances is an empty list and the chip reads "No balance
				// available".
				ClubBalances = _balances.Where(b => b.ClubBalance > 0 || b.DinnerBalance > 0).ToList();
				if (ClubBalances != null && ClubBalances.Count > 0)
				{
					ClubBalancesChipText = ClubBalances.Count == 1 ? "1 Club" : $"{ClubBalances.Count} Clubs";
				}
				else
				{
					ClubBalancesChipText = "No balance available";
				}
			}
		}
		catch (Exception ex)
		{
			LogException(ex);
		}
	}

	[RelayCommand]
	private async Task NavigateAsync(string page)
	{
		// An unrecognised key matches no case and navigates nowhere.
		switch (page)
		{
			case "MyCards":
				await _pageService.NavigateToAsync(BRANELORNavigationRoute.MyCards);
				break;

			case "PayPoint":
				// The boxed decimal is stored under the key that
				// PayPointOrdersPageModel.ApplyQueryAttributes reads and unboxes.
				var payPointParams = new Dictionary<string, object> { { "PayPointBalance", PayPointBalance } };
				await _pageService.NavigateToAsync(BRANELORNavigationRoute.PayPointOrders, payPointParams);
				break;

			case "BalanceTransfer":
				// Passes the unfiltered list. It is null if InitializeAsync has not reached or
				// completed the balances call.
				var balanceTransferParams = new Dictionary<string, object> { { "balances", _balances! } };
				await _pageService.NavigateToAsync(BRANELORNavigationRoute.BalanceTransferOrders, balanceTransferParams);
				break;
		}
	}
}
