/*
 * Fetches payment, balance, saved-card and order data from QUALEDOR web endpoints through the
 * service executor. Each method first asks the context provider for a context carrying a contact
 * id, a student id and a service token, then builds a relative route from those ids and sends it
 * with that token. Most methods return the service result as received. The pay-point methods parse
 * or trim a raw string body, and the instalment method fills next-payment fields on the returned
 * collection before handing it back.
 */
using System.Globalization;
using ParentApp.Core.DataServices.Base;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Shared;
using Newtonsoft.Json;

namespace ParentApp.Core.DataServices.QUALEDOR
{
    /// <summary>
    /// Thin wrappers over QUALEDOR payment and order endpoints; each call first resolves a context
    /// holding the contact, student and service token.
    /// </summary>
    public class PaymentsDataServices : IPaymentsDataServices
    {
        /// <summary>
        /// A due date whose year equals this value is reported as having no due date in
        /// GetOutstandingInstallmentsAsync, so a date in 9999 becomes null.
        /// </summary>
        private const int MaxRangeYear = 9999;

        private readonly IAppEnvironment _appEnvironment;
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;

        #region Constructors

        public PaymentsDataServices
            (
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider,
            IAppEnvironment appEnvironment
            )
        {
            _appEnvironment = appEnvironment;
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion

        public async Task<UserSavedCardsDTO> GetUserCardDetailsAsync(QUALEDORAccount account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account);

            return
                await _serviceExecutor.GetAsync<UserSavedCardsDTO>
                ($@"api/v1/qualedor/payments/getUserCardDetails/{context.ContactId}",
                    context.ServiceToken);
        }

        public async Task<ICollection<BalanceDTO>> GetBalancesAsync(QUALEDORAccount account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account);

            // Student ids come from the selected user in the app environment, not from the
            // resolved context, so the account argument only changes the token used. The ids are
            // comma-joined into one path segment: students 12 and 34 give
            // getBalancesForStudents/12,34.
            var students = string.Join(",", _appEnvironment.SelectedUser.UserDTO.Students.Select(u => u.StudentId));

			return
                await _serviceExecutor.GetAsync<ICollection<BalanceDTO>>
                ($@"api/v1/qualedor/payments/getBalancesForStudents/{students}",
                    context.ServiceToken);
        }

        public async Task<decimal> GetPayPointBalanceAsync(QUALEDORAccount account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account);

            // The untyped GetAsync returns the response body as a string, which is parsed below
            // rather than deserialized.
            var response = await _serviceExecutor.GetAsync($@"api/v1/qualedor/payments/getUserPayPointBalance", context.ServiceToken);

            // Parsing uses the invariant culture, so "12.50" gives 12.50 whatever the device
            // culture; NumberStyles.Number also accepts a sign, surrounding whitespace and
            // thousands separators. A null or unparsable body yields -1 instead of an exception.
            return decimal.TryParse(response, NumberStyles.Number, CultureInfo.InvariantCulture, out var balance) ? balance : decimal.MinusOne;
        }

        public async Task<string> GetUserPayPointBarcodeAsync(QUALEDORAccount account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account);

            var response = await _serviceExecutor.GetAsync($@"api/v1/qualedor/payments/getUserPayPointBarcode", context.ServiceToken);

            // Every double-quote character is removed, so a JSON string body such as "A1B2" in
            // quotes comes back as A1B2.
            return response.Replace("\"", "");
        }

        public async Task DeleteUserCardAsync(int savedCardId, QUALEDORAccount account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account);

            await _serviceExecutor.PostAsync
                ($@"api/v1/qualedor/payments/deleteUserCardDetails/{savedCardId}",
                    context.ServiceToken);

        }

        public async Task<ICollection<OutstandingPaymentDTO>> GetOutstandingPaymentsAsync(int studentId = -1, QUALEDORAccount account = null)
        {
            // studentId defaults to -1 and goes to the provider unchanged; context.StudentId in
            // the route is whatever the provider resolves from it.
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            var outstandingPaymentsContainer =
                await _serviceExecutor.GetAsync<TableContainer<OutstandingPaymentDTO>>
                ($@"api/v1/qualedor/payments/FindOutstandingPayments/{context.ContactId}/{context.StudentId}",
                    context.ServiceToken);

            // The endpoint wraps its rows in a TableContainer, and callers receive only its Table.
            return outstandingPaymentsContainer.Table;
        }

        public async Task<OutstandingInstallmentsCollection> GetOutstandingInstallmentsAsync(int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            var collection =
               await _serviceExecutor.GetAsync<OutstandingInstallmentsCollection>
               ($@"api/v1/qualedor/payments/findProductsAndPaymentInstalments/{context.ContactId}/{context.StudentId}",
                   context.ServiceToken);

            // Each outstanding plan is updated in place, taking its next payment from the item
            // rows that share its InstalmentGuid.
            foreach (var oi in collection.OutstandingInstallments)
            {
                // The next due item is the lowest-numbered unpaid item of this plan, skipping
                // items named exactly "Deposit" (a case-sensitive match). For example, unpaid
                // items 2 and 3 plus an unpaid Deposit yield item 2.
                var nextInstallmentDue = collection.OutstandingInstallmentItems.Where(oii => oi.InstalmentGuid == oii.InstalmentGuid)
                    .Where(i => i.IsPaid == false && !i.InstalmentName.Equals("Deposit"))
                    .MinBy(i => i.InstalmentNumber);

                // MinBy gives null when nothing matches, for example when every item is paid; such
                // plans keep the NextPaymentAmount and NextPaymentDue the service sent.
                if (nextInstallmentDue == null)
                {
                    continue;
                }

                // Rounds to two places with midpoints going away from zero, so 10.125 becomes
                // 10.13 and not the banker's 10.12.
                oi.NextPaymentAmount = decimal.Round(nextInstallmentDue.Amount, 2, MidpointRounding.AwayFromZero);
                // A null due date stays null, because null.Year differs from 9999; a date in year
                // 9999 is also turned into null.
                oi.NextPaymentDue = nextInstallmentDue.DueDate?.Year != MaxRangeYear ? nextInstallmentDue.DueDate : null;
            }

            return collection;
        }

        public async Task<ICollection<OutstandingBalanceDTO>> GetOutstandingBalancesAsync(int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            var outstandingBalanceContainer =
                await _serviceExecutor.GetAsync<TableContainer<OutstandingBalanceDTO>>
                ($@"api/v1/qualedor/payments/FindOutstandingBalances/{context.StudentId}",
                    context.ServiceToken);

            return outstandingBalanceContainer.Table;
        }

        public async Task<List<int>> GetEncryptedWorldPayReturnsAsync()
        {
            // No account is passed, so the provider's default context is used, and enhanced
            // logging is switched on for the returned token before the post.
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync();
            context.ServiceToken.EnableEnhancedLogging = true;

            // The request is posted with no body, and the response is deserialized into a list of
            // ints.
            var worldPayReturns =
                await _serviceExecutor.PostAsync<List<int>>
                ("api/v1/qualedor/orders/getEncryptedWorldPayReturns",
                    context.ServiceToken);

            return worldPayReturns;
        }

        public async Task<BRANELOROrderTransactionResponseDTO> EndOrderProcessAsync(string orderCode, string worldPayReturn)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync();
            context.ServiceToken.EnableEnhancedLogging = true;

            // orderCode and worldPayReturn are inserted into the route unchanged, as two
            // consecutive path segments.
            var orderTransactionResponse =
                await _serviceExecutor.PostAsync<BRANELOROrderTransactionResponseDTO>
                ($@"api/v1/qualedor/orders/endOrderProcess/{orderCode}/{worldPayReturn}",
                    context.ServiceToken);

            return orderTransactionResponse;
        }
    }
}
