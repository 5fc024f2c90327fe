/*
 * Drives the add-to-basket screen. InitAsync takes an AddBasketData, loads in-stock product
 * variations when the product is priced by variation, and UpdateUI chooses which payment controls
 * to show from the payment option's runtime type. The segmented control then swaps labels and the
 * bordered amount, and AmountTextChanged keeps typed amounts to two decimals. AddToBasketAsync
 * dispatches on the runtime type of Item, validates the amount or variation, asks for consent
 * where needed, and then writes to the shared ShoppingBasket or the club trip manager. On success
 * it broadcasts the AddBasketData instance through WeakReferenceMessenger; on invalid input it
 * shows an alert and stops.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using AppFramework.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.ClubTrip;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;

namespace ParentApp.Core.ViewModels.Store
{
	public partial class AddBasketViewModel : ObservableObject
	{
		private readonly IPageService _pageService;
		private readonly IAppEnvironment _appEnvironment;
		private readonly IProductsDataServices _productsDataServices;
		private readonly IClubTripManager _clubTripManager;
		/// <summary>
		/// InitAsync fills this with only the variations whose Quantity is positive.
		/// </summary>
		private ObservableCollection<ProductVariationDTO> _productVariations;
		public ObservableCollection<ProductVariationDTO> ProductVariations
		{
			get => _productVariations;
			set
			{
				if (Equals(_productVariations, value))
				{
					return;
				}

				_productVariations = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Typed as object for binding; GetPaymentOptionSelectionAsync casts it to
		/// ProductVariationDTO, so it must hold that type or null.
		/// </summary>
		private object _selectedProductVariation;
		public object SelectedProductVariation
		{
			get => _selectedProductVariation;
			set
			{
				if (Equals(_selectedProductVariation, value))
				{
					return;
				}

				_selectedProductVariation = value;
				OnPropertyChanged();
			}
		}

		private bool _shouldDisplayProductVariations;
		public bool ShouldDisplayProductVariations
		{
			get => _shouldDisplayProductVariations;
			set
			{
				if (_shouldDisplayProductVariations == value)
				{
					return;
				}

				_shouldDisplayProductVariations = value;
				OnPropertyChanged();
			}
		}

		private bool _shouldDisplayIsFullPaymentView;
		public bool ShouldDisplayIsFullPaymentView
		{
			get => _shouldDisplayIsFullPaymentView;
			set
			{
				if (_shouldDisplayIsFullPaymentView == value)
				{
					return;
				}

				_shouldDisplayIsFullPaymentView = value;
				OnPropertyChanged();
			}
		}

		private bool _shouldDisplayEnterAmountView;
		public bool ShouldDisplayEnterAmountView
		{
			get => _shouldDisplayEnterAmountView;
			set
			{
				if (_shouldDisplayEnterAmountView == value)
				{
					return;
				}

				_shouldDisplayEnterAmountView = value;
				OnPropertyChanged();
			}
		}

		private string _segmentedLeftButtonTitle;
		public string SegmentedLeftButtonTitle
		{
			get => _segmentedLeftButtonTitle;
			set
			{
				if (string.Equals(_segmentedLeftButtonTitle, value, StringComparison.Ordinal))
				{
					return;
				}

				_segmentedLeftButtonTitle = value;
				OnPropertyChanged();
			}
		}

		private string _segmentedRightButtonTitle;
		public string SegmentedRightButtonTitle
		{
			get => _segmentedRightButtonTitle;
			set
			{
				if (string.Equals(_segmentedRightButtonTitle, value, StringComparison.Ordinal))
				{
					return;
				}

				_segmentedRightButtonTitle = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Index 0 selects the left segment (Part-Pay or Add Deposit) and 1 the right one (Pay in
		/// Full); the payment logic reads only these two values.
		/// </summary>
		private int _segmentedSelectedIndex;
		public int SegmentedSelectedIndex
		{
			get => _segmentedSelectedIndex;
			set
			{
				if (_segmentedSelectedIndex == value)
				{
					return;
				}

				_segmentedSelectedIndex = value;
				OnPropertyChanged(nameof(SegmentedSelectedIndexChangedCommand));
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Raw text from the amount entry; callers replace commas with dots and parse it with the
		/// invariant culture, so "12,50" becomes 12.50.
		/// </summary>
		private string _amount;
		public string Amount
		{
			get => _amount;
			set
			{
				if (string.Equals(_amount, value, StringComparison.Ordinal))
				{
					return;
				}

				_amount = value;
				OnPropertyChanged(nameof(AmountTextChangedCommand));
				OnPropertyChanged();
			}
		}

		private AddBasketData _addBasketData;
		public AddBasketData AddBasketData
		{
			get => _addBasketData;
			set
			{
				if (Equals(_addBasketData, value))
				{
					return;
				}

				_addBasketData = value;
				OnPropertyChanged(nameof(SegmentedSelectedIndexChangedCommand));

				OnPropertyChanged();
			}
		}

		private string _minimumAmountCaption;
		public string MinimumAmountCaption
		{
			get => _minimumAmountCaption;
			set
			{
				if (string.Equals(_minimumAmountCaption, value, StringComparison.Ordinal))
				{
					return;
				}

				_minimumAmountCaption = value;
				OnPropertyChanged();
			}
		}

		private bool _isProductVariationsVisible;
		public bool IsProductVariationsVisible
		{
			get => _isProductVariationsVisible;
			set
			{
				if (_isProductVariationsVisible == value)
				{
					return;
				}

				_isProductVariationsVisible = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Holds a property name; InitAsync sets it to "PriceDescription" when variations are
		/// loaded.
		/// </summary>
		private string _displayProperty;
		public string DisplayProperty
		{
			get => _displayProperty;
			set
			{
				if (string.Equals(_displayProperty, value, StringComparison.Ordinal))
				{
					return;
				}

				_displayProperty = value;
				OnPropertyChanged();
			}
		}

		private bool _isAmountBorderVisible;
		public bool IsAmountBorderVisible
		{
			get => _isAmountBorderVisible;
			set
			{
				if (_isAmountBorderVisible == value)
				{
					return;
				}

				_isAmountBorderVisible = value;
				OnPropertyChanged(nameof(SegmentedSelectedIndexChangedCommand));
				OnPropertyChanged();
			}
		}

		private string _amountBorderText;
		public string AmountBorderText
		{
			get => _amountBorderText;
			set
			{
				if (string.Equals(_amountBorderText, value, StringComparison.Ordinal))
				{
					return;
				}

				_amountBorderText = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Price shown in the bordered box: the deposit or the total, chosen by the payment option
		/// and SegmentedSelectedIndex.
		/// </summary>
		private decimal _amountBorderPrice;
		public decimal AmountBorderPrice
		{
			get => _amountBorderPrice;
			set
			{
				if (decimal.Equals(_amountBorderPrice, value))
				{
					return;
				}

				_amountBorderPrice = value;
				OnPropertyChanged();
			}
		}

		public AddBasketViewModel(
			IPageService pageService, IAppEnvironment appEnvironment,
			IProductsDataServices productsDataServices, IClubTripManager clubTripManager)
		{
			_pageService = pageService;

			_appEnvironment = appEnvironment;
			_productsDataServices = productsDataServices;
			_clubTripManager = clubTripManager;

			// Both payment views start hidden, and UpdateUI leaves them hidden for option types it
			// does not match, such as ProductVariationPriceOption.
			ShouldDisplayIsFullPaymentView = false;
			ShouldDisplayEnterAmountView = false;
		}

		public async Task InitAsync(AddBasketData addBasketData)
		{
			// Stored first because every later step, including UpdateUI, reads the option and the
			// item through this property.
			AddBasketData = addBasketData;
			var product = AddBasketData.Item as QUALEDORProduct;

			// Variations are fetched only when Item is a QUALEDORProduct whose own PaymentOption
			// is a ProductVariationPriceOption; other items skip the service call.
			if (product is { PaymentOption: ProductVariationPriceOption })
			{
				_pageService.DisplayProgressHUD("");
				DisplayProperty = "PriceDescription";
				IsProductVariationsVisible = true;

				// Passes -1 and null as the remaining filters. If the call throws, the error is
				// logged and the progress HUD is dismissed.
				try
				{
					var response = await _productsDataServices.GetProductVariations(product.Id, -1, null);
					// Variations with Quantity 0 or less are dropped, so a product whose
					// variations are all sold out yields an empty list.
					var variations = response.ProductVariations.Where(v => v.Quantity > 0);
					ProductVariations = variations.ToObservableCollection();

					ShouldDisplayProductVariations = true;
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
				}
				finally
				{
					_pageService.DismissProgressHUD();
				}
			}

			// The caption is set only for the two option types that take a typed amount; F2
			// formats 5 as £5.00.
			if (AddBasketData.PaymentOption is VariablePriceOption variablePriceOption)
			{
				MinimumAmountCaption = $"Minimum Amount: £{variablePriceOption.MinimumAmount:F2}";
			}
			else
			{
				if (AddBasketData.PaymentOption is PartPayInstallmentsPriceOption partPayInstallmentsPriceOption)
				{
					MinimumAmountCaption = $"Minimum Amount: £{partPayInstallmentsPriceOption.MinimumPaymentAmount:F2}";
				}
			}

			UpdateUI();
		}

		/// <summary>
		/// Maps the payment option type to the visible controls. Fixed price shows no amount
		/// controls, variable price shows only the amount entry, part-pay shows the segmented
		/// control and the entry, and fixed installments show the segmented control with a deposit
		/// box. Amount is cleared first so a stale value is not carried over.
		/// </summary>
		private void UpdateUI()
		{
			Amount = "";
			if (AddBasketData.PaymentOption is FixedPriceOption)
			{
				ShouldDisplayIsFullPaymentView = false;
				ShouldDisplayEnterAmountView = false;
			}
			else
			{
				if (AddBasketData.PaymentOption is VariablePriceOption)
				{
					ShouldDisplayIsFullPaymentView = false;
					ShouldDisplayEnterAmountView = true;
				}
				else
				{
					if (AddBasketData.PaymentOption is PartPayInstallmentsPriceOption)
					{
						ShouldDisplayIsFullPaymentView = true;
						ShouldDisplayEnterAmountView = true;

						SegmentedLeftButtonTitle = "Part-Pay";
						SegmentedRightButtonTitle = "Pay in Full";
						// Starting on index 0 keeps the part-pay entry visible and the full-amount
						// box hidden until the user switches.
						SegmentedSelectedIndex = 0;

						IsAmountBorderVisible = false;
					}
					else
					{
						if (AddBasketData.PaymentOption is FixedInstallmentsPriceOption fixedInstallmentsPriceOption)
						{
							ShouldDisplayIsFullPaymentView = true;
							ShouldDisplayEnterAmountView = false;

							SegmentedLeftButtonTitle = "Add Deposit";
							SegmentedRightButtonTitle = "Pay in Full";
							SegmentedSelectedIndex = 0;

							IsAmountBorderVisible = true;
							AmountBorderText = "Deposit Amount";
							// Index 0 starts on the deposit, so the box shows DepositAmount until
							// Pay in Full is chosen.
							AmountBorderPrice = fixedInstallmentsPriceOption.DepositAmount;
						}
					}
				}
			}
		}

		[RelayCommand]
		private void SegmentedSelectedIndexChanged()
		{
			if (AddBasketData.PaymentOption is PartPayInstallmentsPriceOption partPayInstallmentsPriceOption)
			{
				// For part-pay, the entry is shown only on index 0. Switching to index 1 clears
				// Amount, so a typed part payment is not kept, and shows the total in the border
				// box instead.
				ShouldDisplayEnterAmountView = SegmentedSelectedIndex == 0;
				if (SegmentedSelectedIndex != 0)
				{
					Amount = "";
				}

				IsAmountBorderVisible = SegmentedSelectedIndex == 1;
				if (IsAmountBorderVisible)
				{
					AmountBorderText = "Full Amount";
					AmountBorderPrice = partPayInstallmentsPriceOption.TotalAmount;
				}
			}
			else
			{
				if (AddBasketData.PaymentOption is FixedInstallmentsPriceOption fixedInstallmentsPriceOption)
				{
					// For fixed installments nothing is typed; only the label and price swap, so
					// index 1 shows TotalAmount under "Full Amount".
					AmountBorderText = SegmentedSelectedIndex == 0 ? "Deposit Amount" : "Full Amount";
					AmountBorderPrice = SegmentedSelectedIndex == 0
						? fixedInstallmentsPriceOption.DepositAmount
						: fixedInstallmentsPriceOption.TotalAmount;
				}
			}
		}

		/// <summary>
		/// Builds the PaymentOptionSelection for the current option, or returns null after an alert
		/// when the input is missing or out of range. Null is also returned for option types not
		/// listed here.
		/// </summary>
		private async Task<PaymentOptionSelection> GetPaymentOptionSelectionAsync(Student student)
		{
			// A failed parse leaves amount at 0, which the range checks below reject whenever the
			// minimum is above zero; only the amount-based branches use this value.
			decimal.TryParse(Amount.Replace(",", "."), CultureInfo.InvariantCulture, out var amount);
			if (AddBasketData.PaymentOption is FixedPriceOption)
			{
				return new PaymentOptionSelection(AddBasketData.PaymentOption);
			}

			if (AddBasketData.PaymentOption is ProductVariationPriceOption)
			{
				ProductVariationDTO productVariation = null;
				if (AddBasketData.PaymentOption is ProductVariationPriceOption)
				{
					// A variation must be chosen before a selection is built; without one the user
					// is alerted and nothing is added.
					if (SelectedProductVariation == null)
					{
						await _pageService.DisplayAlert("", "Please select a variation", AppResources.Ok_Option);
						return null;
					}

					productVariation = (ProductVariationDTO)SelectedProductVariation;
				}

				var selection = new PaymentOptionSelection(AddBasketData.PaymentOption);
				selection.SetProductVariation(productVariation);
				return selection;
			}

			if (AddBasketData.PaymentOption is VariablePriceOption variablePriceOption)
			{
				// Both bounds are inclusive: with MinimumAmount 5 and TotalAmount 20, 5.00 and
				// 20.00 pass, while 4.99 or 20.01 raise the alert.
				if (amount < variablePriceOption.MinimumAmount || amount > variablePriceOption.TotalAmount)
				{
					var message =
						$"Please enter a value between £{variablePriceOption.MinimumAmount:F2} and £{variablePriceOption.TotalAmount:F2}.";
					await _pageService.DisplayAlert("", message, AppResources.Ok_Option);
					return null;
				}

				var selection = new PaymentOptionSelection(AddBasketData.PaymentOption);
				selection.SetVariablePricePaymentAmount(amount);
				return selection;
			}

			if (AddBasketData.PaymentOption is PartPayInstallmentsPriceOption partPayInstallmentsPriceOption)
			{
				// Index 1 is Pay in Full, which skips the typed-amount bounds and asks the
				// selection for the total; otherwise the typed amount must lie between
				// MinimumPaymentAmount and TotalAmount.
				var isFullPayment = SegmentedSelectedIndex == 1;
				if (!isFullPayment)
				{
					if (amount < partPayInstallmentsPriceOption.MinimumPaymentAmount ||
					    amount > partPayInstallmentsPriceOption.TotalAmount)
					{
						var message =
							$"Please enter a value between £{partPayInstallmentsPriceOption.MinimumPaymentAmount:F2} and £{partPayInstallmentsPriceOption.TotalAmount:F2}.";
						await _pageService.DisplayAlert("", message, AppResources.Ok_Option);
						return null;
					}
				}

				var selection = new PaymentOptionSelection(AddBasketData.PaymentOption);
				if (isFullPayment)
				{
					selection.SetPartPayTotalAmount();
				}
				else
				{
					selection.SetPartPayPaymentAmount(amount);
				}

				return selection;
			}

			if (AddBasketData.PaymentOption is FixedInstallmentsPriceOption)
			{
				var isFullPayment = SegmentedSelectedIndex == 1;
				var selection = new PaymentOptionSelection(AddBasketData.PaymentOption);
				// The flag passed is true on index 0 (deposit) and false on index 1 (full
				// payment).
				selection.SetFixedInstallmentOption(!isFullPayment);
				return selection;
			}

			return null;
		}

		private async Task AddProductAsync(QUALEDORProduct product, PaymentOptionSelection selection, Student student)
		{
			// The basket decides whether another unit may be added for this student; when it
			// refuses, an alert is shown and the basket is left unchanged.
			var canAddProduct =
				_appEnvironment.ShoppingBasket.CanAddProduct(product, selection.SelectedProductVariation, selection,
					student);
			if (!canAddProduct)
			{
				await _pageService.DisplayAlert("", "You've reached the maximum amount you can purchase.",
					AppResources.Ok_Option);
				return;
			}

			_appEnvironment.ShoppingBasket.AddOrIncrementProduct(product, selection.SelectedProductVariation, selection,
				student);
			// The AddBasketData instance itself is the message, so recipients registered for that
			// type learn that the item was added.
			WeakReferenceMessenger.Default.Send(AddBasketData);
		}

		private async Task AddClubTripAsync(QUALEDORAvailableClub availableClub, PaymentOptionSelection selection, Student student)
		{
			// The HUD is dismissed on both paths; the message is sent only if the manager call
			// completes without throwing, and errors are only written to the console.
			try
			{
				_pageService.DisplayProgressHUD("");
				await _clubTripManager.AddClubTripToBasket(availableClub, selection, student);
				_pageService.DismissProgressHUD();
				WeakReferenceMessenger.Default.Send(AddBasketData);
			}
			catch (Exception e)
			{
				_pageService.DismissProgressHUD();
				Console.WriteLine(e);
			}
		}

		/// <summary>
		/// Validates a typed top-up in this order: missing, unparseable, zero, under £1, then under
		/// the school's minimum deposit when that setting is on. For example, "0.50" passes the
		/// zero check but stops at the under-£1 alert.
		/// </summary>
		private async Task AddOutstandingBalanceToBasketAsync(OutstandingBalanceDTO outstandingBalance, Student student)
		{
			if (Amount == null)
			{
				var message = "Please enter top up amount.";
				await _pageService.DisplayAlert("", message, AppResources.Ok_Option);
				return;
			}

			if (!decimal.TryParse(Amount.Replace(",", "."), CultureInfo.InvariantCulture, out var amount))
			{
				var message = "Please enter top up amount.";
				await _pageService.DisplayAlert("", message, AppResources.Ok_Option);
				return;
			}

			if (amount == decimal.Zero)
			{
				var message = "Please enter top up amount.";
				await _pageService.DisplayAlert("", message, AppResources.Ok_Option);
				return;
			}

			if (amount < 1)
			{
				await _pageService.DisplayAlert("",
					"Your basket total is less than a pound, you cannot proceed to payment unless it is equal or above £1.00",
					AppResources.Ok_Option);
				return;
			}

			if (_appEnvironment.SchoolConfiguration.QUALEDORWraparoundCareClubsModuleApplyMinimumDeposit &&
			    amount < _appEnvironment.SchoolConfiguration.QUALEDORWraparoundCareClubsModuleDepositAmount)
			{
				var msg =
					$"Please top up at least £{_appEnvironment.SchoolConfiguration.QUALEDORWraparoundCareClubsModuleDepositAmount} as this is the required minimum top up amount specified by your school.";
				await _pageService.DisplayAlert("", msg, AppResources.Ok_Option);
				return;
			}

			// If a wraparound care payment already exists for this balance and student, its amount
			// is replaced rather than a second entry being added.
			if (_appEnvironment.ShoppingBasket.IsWraparoundCarePaymentInBasket(outstandingBalance, student))
			{
				_appEnvironment.ShoppingBasket.UpdateWraparoundCarePaymentAmount(outstandingBalance, amount, student);
			}
			else
			{
				_appEnvironment.ShoppingBasket.AddWraparoundCarePayment(outstandingBalance, amount, student);
			}

			WeakReferenceMessenger.Default.Send(AddBasketData);
		}

		private async Task AddInstallmentPaymentAsync(OutstandingInstallment outstandingInstallment,
			OutstandingInstallmentItem outstandingInstallmentItem, Student student)
		{
			// Installments are added only when the option takes a typed amount; for any other
			// option type the call does nothing.
			if (AddBasketData.PaymentOption is not VariablePriceOption)
			{
				return;
			}

			decimal.TryParse(Amount.Replace(",", "."), CultureInfo.InvariantCulture, out var amount);

			// The bounds apply only when the item is part-pay; a non-part-pay item is added with
			// whatever amount parsed, which is 0 if parsing failed.
			if (outstandingInstallmentItem.IsPartPay && amount < outstandingInstallmentItem.MinPaymentAmount)
			{
				var message = $"Minimum payment amount should be at least £{outstandingInstallmentItem.MinPaymentAmount:F2}";
				await _pageService.DisplayAlert("", message, AppResources.Ok_Option);
				return;
			}

			if (outstandingInstallmentItem.IsPartPay && amount > outstandingInstallmentItem.Amount)
			{
				var message = $"Amount should be equal or less then £{outstandingInstallmentItem.Amount:F2}";
				await _pageService.DisplayAlert("", message, AppResources.Ok_Option);
				return;
			}

			_appEnvironment.ShoppingBasket.AddPartPayInstallmentPayment(outstandingInstallment, outstandingInstallmentItem,
				amount, student);

			WeakReferenceMessenger.Default.Send(AddBasketData);
		}

		[RelayCommand]
		private async Task AddToBasketAsync()
		{
			try
			{
				var student = _appEnvironment.SelectedUser.SelectedStudent;
				if (AddBasketData.Item is QUALEDORProduct product)
				{
					var selection = await GetPaymentOptionSelectionAsync(student);
					if (selection != null && await CheckConsentAsync())
					{
						await AddProductAsync(product, selection, student);
					}
				}
				else
				{
					if (AddBasketData.Item is QUALEDORAvailableClub availableClub)
					{
						var selection = await GetPaymentOptionSelectionAsync(student);
						if (selection != null && await CheckConsentAsync())
						{
							await AddClubTripAsync(availableClub, selection, student);
						}
					}
					else
					{
						if (AddBasketData.Item is OutstandingBalanceDTO outstandingBalance)
						{
							await AddOutstandingBalanceToBasketAsync(outstandingBalance, student);
						}
						else
						{
							// Item must be exactly a Tuple<OutstandingInstallment,
							// OutstandingInstallmentItem>; it is deconstructed into its two parts.
							if (AddBasketData.Item is
								Tuple<OutstandingInstallment, OutstandingInstallmentItem> installment)
							{
								var (outstandingInstallment, outstandingInstallmentItem) = installment;
								await AddInstallmentPaymentAsync(outstandingInstallment, outstandingInstallmentItem,
									student);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		/// <summary>
		/// Short-circuits to true when consent is not required, so the dialog appears only when
		/// IsConsentRequired is set; otherwise the dialog's result decides.
		/// </summary>
		private async Task<bool> CheckConsentAsync()
		{
			return AddBasketData.IsConsentRequired == false ||
			       (await _pageService.DisplayAlert("", AddBasketData.ConsentMessage, "Give Consent",
				       AppResources.No_Option));
		}

		[RelayCommand]
		private void AmountTextChanged(TextChangedEventArgs args)
		{
			if (string.IsNullOrEmpty(args.NewTextValue))
			{
				return;
			}

			// A second point typed after an existing one is removed from the end of Amount.
			if (args.NewTextValue.Last().Equals('.') && args.OldTextValue.Contains("."))
			{
				Amount = Amount.Remove(Amount.Length - 1, 1);
			}

			// Digits past the second decimal place are cut, not rounded: "12.345" becomes "12.34".
			var parts = Amount.Split(".");
			if (parts.Length > 1 && parts[1].Length > 2)
			{
				var decimalPlaces = new string(parts[1]);
				Amount = parts[0] + "." + decimalPlaces.Substring(0, 2);
			}
		}
	}
}
