/*
 * Shows the items of one outstanding instalment plan with a paid, processing, due or not-due
 * status, and lets the user pick unpaid items and add them to the shopping basket.
 * ApplyQueryAttributes must run before InitializeAsync, because it supplies the plan and the item
 * list that InitializeAsync turns into presentation rows. InitializeAsync also registers an
 * AddBasketData message handler that closes the bottom sheet and opens the basket, and StopAsync
 * unregisters it. AddToBasketAsync splits on part-pay: a part-pay plan either adds the computed
 * remainder straight away or opens a variable-amount bottom sheet, while other plans add every
 * selected unpaid row that is not already in the basket.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.OutstandingPayments;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
using ParentApp.Core.ViewModels.Store;

namespace ParentApp.Core.PageModels.Tabs.Modules.OutstandingPayments;

public partial class InstallmentDetailsPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IBottomSheetService _bottomSheetService;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IUserDataServices _userDataServices;
    /// <summary>
    /// Raw items from the navigation query, set only in ApplyQueryAttributes and read by
    /// InitializeAsync.
    /// </summary>
    private List<OutstandingInstallmentItem> _installmentData;

    private bool _isDueDateVisible;
    private OutstandingInstallment _outstandingInstallment;
    private ObservableCollection<InstallmentItemPresentation> _outstandingInstallmentItems;
    private string _orderNumber;
    private bool _isAddBasketButtonVisible;

    public bool IsDueDateVisible
    {
        get => _isDueDateVisible;
        set => Set(ref _isDueDateVisible, value);
    }

    public OutstandingInstallment OutstandingInstallment
    {
        get => _outstandingInstallment;
        set => Set(ref _outstandingInstallment, value);
    }

    public ObservableCollection<InstallmentItemPresentation> OutstandingInstallmentItems
    {
        get => _outstandingInstallmentItems;
        set => Set(ref _outstandingInstallmentItems, value);
    }

    public string OrderNumber
    {
        get => _orderNumber;
        set => Set(ref _orderNumber, value);
    }

    public bool IsAddBasketButtonVisible
    {
        get => _isAddBasketButtonVisible;
        set => Set(ref _isAddBasketButtonVisible, value);
    }

    public InstallmentDetailsPageModel(
        IPageService pageService,
        IBottomSheetService bottomSheetService,
        IAppEnvironment appEnvironment,
        IUserDataServices userDataServices)
    {
        _pageService = pageService;
        _bottomSheetService = bottomSheetService;
        _appEnvironment = appEnvironment;
        _userDataServices = userDataServices;
    }

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Both keys must be present and hold these exact types, or the indexer or the cast throws.
        OutstandingInstallment = (OutstandingInstallment)query["OutstandingInstallment"];

        _installmentData = (List<OutstandingInstallmentItem>)query["installmentData"];
    }

    public override async Task InitializeAsync()
    {
        // The guard stops a repeat InitializeAsync from registering this recipient twice for the
        // same message type, which WeakReferenceMessenger rejects by throwing.
        if (!WeakReferenceMessenger.Default.IsRegistered<AddBasketData>(this))
        {
            // The handler reaches the services through r, the registered recipient, which is this
            // instance.
            WeakReferenceMessenger.Default.Register<InstallmentDetailsPageModel, AddBasketData>(this, async (r, m) =>
            {
                await r._bottomSheetService.DismissAsync();
                await r._pageService.NavigateToAsync(BRANELORNavigationRoute.ShoppingBasket);
            });
        }

        try
        {
            // First throws on an empty list, and the catch below logs it. The rows are then never
            // built.
            OrderNumber = _installmentData.First().OrderNumber;
            OutstandingInstallmentItems = new ObservableCollection<InstallmentItemPresentation>();

            foreach (OutstandingInstallmentItem outstandingStudentInstallment in _installmentData)
            {
                // Paid rows start selected.
                var isSelected = outstandingStudentInstallment.IsPaid;

                InstallmentItemPresentation presentation = new InstallmentItemPresentation
                {
                    InstallmentItem = outstandingStudentInstallment,
                    IsSelected = isSelected
                };

                Student student = _appEnvironment.SelectedUser.SelectedStudent;
                // Rows already in the basket are forced selected and flagged IsInBasket, which
                // InstallmentTappedAsync uses to lock them.
                if (_appEnvironment.ShoppingBasket.IsInstallmentPaymentInBasket(
                        OutstandingInstallment,
                        outstandingStudentInstallment,
                        student))
                {
                    presentation.IsSelected = true;
                    presentation.IsInBasket = true;
                }

                // A null due date, or one whose date is DateTime.MaxValue's date, hides this row's
                // due-date cell.
                presentation.IsDueDateColumnVisible = outstandingStudentInstallment.DueDate is
                { Date: var date } && date != DateTime.MaxValue.Date;

                // The first matching branch wins. For an unpaid item, a null or MinValue due date
                // gives "Not Due". A due date of tomorrow gives "Not Due" in black, and yesterday
                // or today gives "Due" in red.
                if (outstandingStudentInstallment.IsPaid)
                {
                    presentation.DisplayOrderStatus = "Paid";
                    presentation.StatusColor = "Black";
                }
                else if (outstandingStudentInstallment.OrderStatus == "Processing")
                {
                    presentation.DisplayOrderStatus = "Processing";
                    presentation.StatusColor = "Red";
                }
                else if ((!outstandingStudentInstallment.IsPaid && outstandingStudentInstallment.DueDate == null) ||
                         (outstandingStudentInstallment.DueDate == DateTime.MinValue))
                {
                    presentation.DisplayOrderStatus = "Not Due";
                    presentation.StatusColor = "Black";
                }
                else if (!outstandingStudentInstallment.IsPaid &&
                         outstandingStudentInstallment.DueDate.Value.Date > DateTime.Today.Date)
                {
                    presentation.DisplayOrderStatus = "Not Due";
                    presentation.StatusColor = "Black";
                }
                else if (!outstandingStudentInstallment.IsPaid &&
                         outstandingStudentInstallment.DueDate.Value.Date <= DateTime.Today.Date)
                {
                    presentation.DisplayOrderStatus = "Due";
                    presentation.StatusColor = "Red";
                }
                else
                {
                    presentation.DisplayOrderStatus = "";
                    presentation.StatusColor = "Black";
                }

                OutstandingInstallmentItems.Add(presentation);
            }

            // The due-date column header shows when at least one row has a due date.
            IsDueDateVisible = OutstandingInstallmentItems.Any(x => x.IsDueDateColumnVisible);
            // The button shows when some unpaid row outside the basket is not named "Deposit". The
            // name check is an exact, case-sensitive comparison.
            IsAddBasketButtonVisible = OutstandingInstallmentItems
                .Where(i => !i.InstallmentItem.InstalmentName.Equals("Deposit"))
                .Any(i => !i.InstallmentItem.IsPaid && !i.IsInBasket);
        }
        catch (Exception e)
        {
            LogException(e);
        }
    }

    /// <summary>
    /// Pairs with the registration in InitializeAsync, so a stopped page no longer reacts to
    /// AddBasketData.
    /// </summary>
    public override Task StopAsync()
    {
        WeakReferenceMessenger.Default.Unregister<AddBasketData>(this);

        return base.StopAsync();
    }

    /// <summary>
    /// The toolkit generates InstallmentTappedCommand from this method.
    /// </summary>
    [RelayCommand]
    private async Task InstallmentTappedAsync(InstallmentItemPresentation installmentItemPresentation)
    {
        // Only unpaid rows that are outside the basket and have a non-zero instalment number
        // toggle. Others ignore taps.
        if (!installmentItemPresentation.InstallmentItem.IsPaid &&
            !installmentItemPresentation.IsInBasket &&
            installmentItemPresentation.InstallmentItem.InstalmentNumber != 0)
        {
            installmentItemPresentation.IsSelected = !installmentItemPresentation.IsSelected;
        }
    }

    [RelayCommand]
    private async Task AddToBasketAsync()
    {
        // Picks the lowest-numbered unpaid row that is not "Deposit". This is the next instalment
        // due for payment, whatever the user selected.
        var installmentToPay = OutstandingInstallmentItems
            .Where(i => !i.InstallmentItem.IsPaid && !i.InstallmentItem.InstalmentName.Equals("Deposit"))
            .MinBy(i => i.InstallmentItem.InstalmentNumber);

        // Returns when no row qualifies.
        if (installmentToPay == null) return;

        if (installmentToPay.InstallmentItem.IsPartPay)
        {
            var alreadyPaidTotal = OutstandingInstallmentItems
                .Where(i => i.InstallmentItem.IsPaid)
                .Sum(i => i.InstallmentItem.Amount);

            // The amount left on the plan is its total minus the sum of paid rows. Example: total
            // 300, paid rows 100 and 50, so nextPaymentAmount is 150.
            var nextPaymentAmount = OutstandingInstallment.TotalAmount - alreadyPaidTotal;

            // If the remainder is at or below the minimum part payment, it is added whole without
            // asking. Example: with a remainder of 150 and a minimum of 200, the item goes
            // straight in at 150.
            if (nextPaymentAmount <= installmentToPay.InstallmentItem.MinPaymentAmount)
            {
                Student student = _appEnvironment.SelectedUser.SelectedStudent;
                _appEnvironment.ShoppingBasket.AddPartPayInstallmentPayment(OutstandingInstallment,
                    installmentToPay.InstallmentItem, nextPaymentAmount, student);

                await _bottomSheetService.DismissAsync();
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.ShoppingBasket);
            }
            else
            {
                // Otherwise the user picks an amount in a bottom sheet. The handler registered in
                // InitializeAsync reacts to an AddBasketData message by dismissing the sheet and
                // opening the basket.
                await _bottomSheetService.ShowBottomSheetAsync<AddBasketViewModel>(async viewModel =>
                {
                    var data = new AddBasketData
                    {
                        Name = OutstandingInstallment.ItemName,
                        Description = installmentToPay.InstallmentItem.InstalmentName,
                        PriceDescription =
                            $"Enter amount between £{installmentToPay.InstallmentItem.MinPaymentAmount} and £{installmentToPay.InstallmentItem.Amount}",
                        PaymentOption = new VariablePriceOption(
                            installmentToPay.InstallmentItem.MinPaymentAmount,
                            installmentToPay.InstallmentItem.Amount
                        ),
                        Item = Tuple.Create(OutstandingInstallment, installmentToPay.InstallmentItem)
                    };
                    await viewModel.InitAsync(data);
                });
            }
        }
        else
        {
            try
            {
                Student student = _appEnvironment.SelectedUser.SelectedStudent;

                // Deferred query, evaluated again by Any and by the foreach, so both see the
                // current selections.
                var unpaidAndSelectedInstallments = OutstandingInstallmentItems
                    .Where(i => i.IsSelected && !i.InstallmentItem.IsPaid);

                if (!unpaidAndSelectedInstallments.Any())
                {
                    await _pageService.DisplayAlert("", "Please select an instalment", AppResources.Ok_Option);
                    return;
                }

                foreach (var presentation in unpaidAndSelectedInstallments)
                {
                    // Rows already in the basket are skipped so the same instalment is not added
                    // twice.
                    if (!_appEnvironment.ShoppingBasket.IsInstallmentPaymentInBasket(OutstandingInstallment,
                            presentation.InstallmentItem,
                            student))
                    {
                        _appEnvironment.ShoppingBasket.AddInstallmentPayment(OutstandingInstallment,
                            presentation.InstallmentItem, student);
                    }
                }

                // This path opens the basket without dismissing a bottom sheet.
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.ShoppingBasket);
            }
            catch (Exception ex)
            {
                // A failure is only logged, and the user stays on this page. Rows added before the
                // failure stay in the basket.
                LogException(ex);
            }
        }
    }
}
