/*
 * Loads the user's outstanding payments, balances and instalments. Each entry is routed to its own
 * detail page, or a payment goes straight to checkout. InitializeAsync fetches the three sets one
 * after another inside a single try, so a failure is logged and every later set stays unloaded.
 * The user-activity record is then sent without waiting, whether or not loading succeeded. Each
 * navigation command builds a parameter dictionary whose keys must match what the target page
 * reads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;
using System.Collections.ObjectModel;

namespace ParentApp.Core.PageModels.Tabs.Modules.OutstandingPayments
{
    public partial class OutstandingPaymentsPageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly IPaymentsDataServices _paymentsDataServices;
        private readonly IUserDataServices _userDataServices;

        public OutstandingPaymentsPageModel(IPageService pageService, IPaymentsDataServices paymentsDataServices,
        IUserDataServices userDataServices)
        {
            _pageService = pageService;
            _paymentsDataServices = paymentsDataServices;
            _userDataServices = userDataServices;
        }

        /// <summary>
        /// This holds the instalments together with their line items (OutstandingInstallmentItems),
        /// which NavigateInstallmentDetailsAsync filters per instalment.
        /// </summary>
        OutstandingInstallmentsCollection _outstandingInstallmentsCollection;

        public OutstandingInstallmentsCollection OutstandingInstallmentsCollection
        {
            get { return _outstandingInstallmentsCollection; }
            set
            {
                // This is a reference check, so only a newly fetched collection object raises
                // PropertyChanged.
                if (Equals(_outstandingInstallmentsCollection, value))
                {
                    return;
                }
                _outstandingInstallmentsCollection = value;
                OnPropertyChanged();
            }
        }


        ObservableCollection<OutstandingPaymentDTO> _outstandingPayments;

        public ObservableCollection<OutstandingPaymentDTO> OutstandingPayments
        {
            get { return _outstandingPayments; }
            set
            {
                if (Equals(_outstandingPayments, value))
                {
                    return;
                }
                _outstandingPayments = value;
                OnPropertyChanged();
            }
        }

        ObservableCollection<OutstandingBalanceDTO> _outstandingBalances;

        public ObservableCollection<OutstandingBalanceDTO> OutstandingBalances
        {
            get { return _outstandingBalances; }
            set
            {
                if (Equals(_outstandingBalances, value))
                {
                    return;
                }
                _outstandingBalances = value;
                OnPropertyChanged();
            }
        }

        public override async Task InitializeAsync()
        {
            try
            {
                // The three requests run sequentially, not in parallel. If this first one throws,
                // balances and instalments are never requested, and their properties keep their
                // earlier values, which are null on a first load.
                var outstandingPayments = await _paymentsDataServices.GetOutstandingPaymentsAsync(-1);
                // Each result is converted into a new ObservableCollection, so the setter sees a
                // new reference and the binding refreshes.
                OutstandingPayments = outstandingPayments.ToObservableCollection();

                var outstandingBalances = await _paymentsDataServices.GetOutstandingBalancesAsync(-1);
                OutstandingBalances = outstandingBalances.ToObservableCollection();

                OutstandingInstallmentsCollection = await _paymentsDataServices.GetOutstandingInstallmentsAsync(-1);
            }
            catch (System.Exception ex)
            {
                // Every exception is caught and logged, so the page opens even when the data
                // failed to load.
                LogException(ex);
            }

            // This call is not awaited, so InitializeAsync returns without waiting for it.
            // SafeFireAndForget sends any failure to LogException, so the exception is not left
            // unobserved.
            _userDataServices.SaveUserActivityAsync(QUALEDORUserActivityType.OutstandingPaymentsPage, -1)
                .SafeFireAndForget(ex => LogException(ex));
        }

        /// <summary>
        /// The generator exposes this as CheckoutOutstandingPaymentCommand, taking the tapped
        /// OutstandingPaymentDTO as its parameter.
        /// </summary>
        [RelayCommand]
        async Task CheckoutOutstandingPaymentAsync(OutstandingPaymentDTO outstandingPayment)
        {
            // This builds the same DirectCheckout as OutstandingOrderPageModel.PayNowAsync, so
            // paying from the list and paying from the detail page reach checkout with identical
            // data.
            var directCheckout = new DirectCheckout
            {
                OrderID = outstandingPayment.OrderID,
                OrderNumber = outstandingPayment.OrderNumber,
                TotalAmount = outstandingPayment.OrderPrice
            };

            var navigationParameters = new Dictionary<string, object>
            {
                { "directCheckout", directCheckout }
            };

            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.Checkout}", navigationParameters);
        }

        [RelayCommand]
        async Task NavigateInstallmentDetailsAsync(OutstandingInstallment outstandingInstallment)
        {
            // This keeps only the items whose InstalmentGuid equals the tapped instalment's. Items
            // with guids A, A and B and a tapped A give a two-item list. ToList takes a snapshot,
            // so a later reload does not change the data already passed on.
            var installmentData = OutstandingInstallmentsCollection.OutstandingInstallmentItems
               .Where(i => i.InstalmentGuid == outstandingInstallment.InstalmentGuid).ToList();

            // The detail page receives both the tapped instalment and its filtered items, under
            // keys with this exact casing.
            var navigationParameters = new Dictionary<string, object>
            {
                { "OutstandingInstallment", outstandingInstallment },
                { "installmentData", installmentData },
            };

            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.InstalmentDetails}", navigationParameters);
        }

        [RelayCommand]
        async Task NavigateWraparoundCareDetailsAsync(OutstandingBalanceDTO outstandingBalance)
        {
            // The wraparound-care page gets the tapped balance as is; nothing more is fetched
            // here.
            var navigationParameters = new Dictionary<string, object>
            {
                { "outstandingBalance", outstandingBalance }
            };

            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.WraparoundCareDetails}", navigationParameters);
        }

        [RelayCommand]
        async Task NavigateOutstandingPaymentDetailsAsync(OutstandingPaymentDTO outstandingPaymentDTO)
        {
            // The "outstandingPaymentDTO" key is exactly what
            // OutstandingOrderPageModel.ApplyQueryAttributes reads. Renaming it on one side only
            // makes that page throw.
            var navigationParameters = new Dictionary<string, object>
            {
                { "outstandingPaymentDTO", outstandingPaymentDTO }
            };

            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.OutstandingOrder}", navigationParameters);
        }
    }
}
