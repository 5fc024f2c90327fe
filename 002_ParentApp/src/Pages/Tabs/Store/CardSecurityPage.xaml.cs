/*
 * Shows a card payment page in a web view and ends the order once the payment provider redirects
 * back. ApplyQueryAttributes must supply the checkout result before OnAppearing runs. OnAppearing
 * fetches a list of return codes and appends six redirect URLs to the checkout's payment URL. Each
 * redirect points at a fixed site and carries one code and the internal order id. The Navigating
 * handler stops the web view from loading that site and passes the URL to
 * ProcessBankResponseAsync. That method ends the order with retries, then routes on where the
 * returned code sits in the list.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Threading.Tasks;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Pages.Base;
using Microsoft.Maui.Controls;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;
using Polly;

namespace ParentApp.Pages.Tabs.Store
{
    public partial class CardSecurityPage : ContentPageBase
    {
        readonly IPageService _pageService;
        private readonly IPaymentsDataServices _paymentsDataServices;

        private CheckoutResult _checkoutResult;
        /// <summary>
        /// Position matters: entry i is placed in redirect parameter i, so entry 0 belongs to
        /// successURL. ProcessBankResponseAsync later reads a code's index in this list as the
        /// outcome.
        /// </summary>
        private List<int> _encryptedWorldPayReturns;
        
        public CardSecurityPage(IPageService pageService, IPaymentsDataServices paymentsDataServices)
        {
            _pageService = pageService;
            _paymentsDataServices = paymentsDataServices;

            InitializeComponent();
        }

        /// <summary>
        /// Returning true swallows the hardware back button, so the user cannot leave mid-payment.
        /// The page only closes through the navigation done in ProcessBankResponseAsync.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        public override void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Throws if the "CheckoutResult" key is absent, and the cast throws if the value is
            // another type.
            _checkoutResult = (CheckoutResult) query["CheckoutResult"];
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (WebViewMain != null)
            {
                // The handler is removed before it is added, so repeated appearances never attach
                // it twice.
                WebViewMain.Navigating -= WebViewMain_OnNavigating;
                WebViewMain.Navigating += WebViewMain_OnNavigating;
            }

            try
            {
                _encryptedWorldPayReturns = await _paymentsDataServices.GetEncryptedWorldPayReturnsAsync();

                // Format last 6 params.
                // successURL, failureURL, cancelURL, expiryURL, errorURL, pendingURL
                var redirectUrl = "https://www.schoolportal.example";
                var worldPayUrlParams = new[] {"successURL", "failureURL", "cancelURL", "expiryURL", "errorURL", "pendingURL"};

                var worldPayUrlBuilder = new StringBuilder(_checkoutResult.WorldPayUrl);

                // Assumes at least six codes. A shorter list throws ArgumentOutOfRangeException,
                // which is logged below, and the web view gets no source. For example, when i is
                // 0, successURL receives the redirect that carries the first code.
                for (var i = 0; i < 6; i++)
                {
                    // The whole redirect is URL-encoded, so its own '?' and '&' are not read as
                    // parameters of the payment URL.
                    var url = System.Net.WebUtility.UrlEncode($"{redirectUrl}?WorldPayReturn={_encryptedWorldPayReturns[i]}&OrderCode={_checkoutResult.InternalOrderId}");
                    worldPayUrlBuilder.Append($"&{worldPayUrlParams[i]}={url}");
                }

                var worldPayUrl = worldPayUrlBuilder.ToString();
                Logger.Information("WorldPay url:  {WorldPayUrl}", worldPayUrl);

                // Show world pay payment page.
                WebViewMain.Source = worldPayUrl;
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, "OnAppearing failed");
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (WebViewMain != null)
            {
                WebViewMain.Navigating -= WebViewMain_OnNavigating;
            }
        }

        private async void WebViewMain_OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            Logger.Information("Navigating to {Url}", e.Url);

            // Only URLs containing this prefix are intercepted. Cancelling the navigation keeps
            // the web view from loading the redirect target, and the page handles it itself.
            if (e.Url.Contains("https://www.schoolportal.example/?WorldPayReturn"))
            {
                e.Cancel = true;
                var worldPayURL = new System.Uri(e.Url);
                await ProcessBankResponseAsync(worldPayURL);
            }
        }

        private async Task ProcessBankResponseAsync(System.Uri statusUri)
        {
            try
            {
                // Get worldpayreturn params and add format them
                var queryValues = System.Web.HttpUtility.ParseQueryString(statusUri.Query);
                var statusCode = queryValues.Get("WorldPayReturn");

                if (!string.IsNullOrEmpty(queryValues.Get("errorRefNumber")))
                {
                    statusCode = new System.Random().Next(1, 10).ToString();
                }

                // A missing code throws, and the catch below sends the user back with the failure
                // message.
                if (string.IsNullOrEmpty(statusCode))
                {
                    var ex = new System.Exception("Status Code can not be null or empty");
                    Logger.Error(ex, "ProcessBankResponseAsync failed");

                    throw ex;
                }

                // Declare result
                var responseDTO = await ExecuteEndOrderProcessAsync(statusCode);
                // A null response counts as failure and takes the same catch path.
                if (responseDTO == null)
                {
                    throw new System.Exception("EndOrderProcessAsync web service call doesn't return success status code");
                }

                // Get request status.
                var status = _encryptedWorldPayReturns.IndexOf(int.Parse(statusCode));

                // Index 0 means the success code, and only that case goes to order confirmation.
                // An unknown code gives -1 and falls to the else branch. A non-numeric code makes
                // int.Parse throw, which ends in the catch.
                if (status == 0)
                {
                    // successful transaction navigate to Order Confirmation
                    var parameters = new Dictionary<string, object> {{"CheckoutResult", _checkoutResult}};
                    await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.OrderConfirmation}", parameters);
                }
                else
                {
                    // The previous page receives the end-of-order response and can show the
                    // outcome.
                    var parameters = new Dictionary<string, object> {{"endOrderProcessResult", responseDTO}};
                    await _pageService.NavigateToAsync("..", parameters);
                }
            }
            catch (System.Exception ex)
            {
                // log exception
                Logger.Error(ex, "ProcessBankResponseAsync failed");

                // inform the user  that something went wrong, please try later
                var parameters = new Dictionary<string, object> {{"CardSecurityPageFailed", "Something went wrong, please try again."}};
                // ".." returns to the previous page with a failure message under the
                // "CardSecurityPageFailed" key.
                await _pageService.NavigateToAsync($"..", parameters);
            }
        }

        /// <summary>
        /// This calls the web service tot end the order process
        /// </summary>
        /// <exception cref="System.Exception">Returns exception if not successful</exception>
        private async Task<BRANELOROrderTransactionResponseDTO> ExecuteEndOrderProcessAsync(string statusCode)
        {
            var retryCount = 5;
            var pauseBetweenFailures = System.TimeSpan.FromSeconds(1);

            // The first call plus five retries allows up to six attempts, with a one-second pause
            // between them. If the last attempt fails, the exception propagates to the catch in
            // ProcessBankResponseAsync.
            var retryPolicy = Policy.Handle<System.Exception>().WaitAndRetryAsync(retryCount, i => pauseBetweenFailures,
                (exception, timeSpan, retryCount, context) =>
                {
                    Logger.Error(exception, "EndOrderProcessAsync call failed, Attempt {retryCount} failed - Pausing for {timeSpan}.", retryCount, timeSpan);
                });

            // Stays null only when a call completes but returns null. The caller treats that as
            // failure.
            BRANELOROrderTransactionResponseDTO responseDTO = null;

            await retryPolicy.ExecuteAsync(async () =>
            {
                responseDTO = await _paymentsDataServices.EndOrderProcessAsync(
                    _checkoutResult.InternalOrderNumber,
                    statusCode);
            });

            return responseDTO;
        }
    }
}
