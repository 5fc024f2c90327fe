/*
 * Shows a single outstanding order and lets the user pay it. The navigation query supplies the
 * OutstandingPaymentDTO. Initialization turns the order's HTML-encoded item name into plain
 * multi-line text, and PayNowAsync starts a direct checkout for that order. ApplyQueryAttributes
 * has to run before InitializeAsync, because InitializeAsync reads OutstandingPayment.
 */
using CommunityToolkit.Mvvm.Input;
using System.Threading.Tasks;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Models.Store;
using System.Collections.Generic;
using System.Web;
using AppFramework.Core.PageModels.Base;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;

namespace ParentApp.Core.PageModels.Tabs.Modules.OutstandingPayments
{
    public partial class OutstandingOrderPageModel : PageModelBase
    {
        private readonly IPageService _pageService;

        public OutstandingOrderPageModel(IPageService pageService)
        {
            _pageService = pageService;
        }

        OutstandingPaymentDTO _outstandingPayment;

        public OutstandingPaymentDTO OutstandingPayment
        {
            get { return _outstandingPayment; }
            set
            {
                // This is a reference comparison unless the DTO overrides Equals, so assigning the
                // same instance raises no notification.
                if (Equals(_outstandingPayment, value))
                {
                    return;
                }
                _outstandingPayment = value;
                OnPropertyChanged();
            }
        }


        string _itemsFormatted;
        public string ItemsFormatted
        {
            get { return _itemsFormatted; }
            set
            {
                if (string.Equals(_itemsFormatted, value))
                {
                    return;
                }
                _itemsFormatted = value;
                OnPropertyChanged();
            }
        }


        public override void  ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // The indexer throws KeyNotFoundException when the key is absent. The key matches the
            // one sent by OutstandingPaymentsPageModel.NavigateOutstandingPaymentDetailsAsync.
            OutstandingPayment = (OutstandingPaymentDTO)query["outstandingPaymentDTO"];
        }
        public override Task InitializeAsync()
        {
            // Decoding has to come first, because an encoded break would not match the literal
            // below. For example, "Milk &amp; bread&lt;br /&gt;Trip" decodes to "Milk & bread<br
            // />Trip", and the replace then splits it into two lines.
            ItemsFormatted = HttpUtility.HtmlDecode(OutstandingPayment.ItemName);
            // Only the exact "<br />" spelling is replaced; "<br>" or "<br/>" stay in the text.
            ItemsFormatted = ItemsFormatted.Replace("<br />", System.Environment.NewLine);

            return Task.CompletedTask;
        }

        [RelayCommand]
        async Task PayNowAsync()
        {
            // The checkout receives only the order's ID, number and price. Its total is OrderPrice
            // as stored in the DTO.
            var directCheckout = new DirectCheckout
            {
                OrderID = OutstandingPayment.OrderID,
                OrderNumber = OutstandingPayment.OrderNumber,
                TotalAmount = OutstandingPayment.OrderPrice
            };

            var navigationParameters = new Dictionary<string, object>
            {
                { "directCheckout", directCheckout }
            };

            // The key "directCheckout" is the one the checkout route is given by every payment
            // page in this module.
            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.Checkout}", navigationParameters);
        }
    }
}
