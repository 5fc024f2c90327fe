/*
 * Reads and saves a student's parental consents. Both methods resolve the student and contact
 * through the context provider. The save sends granted and revoked consent type ids as
 * comma-joined strings.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Core.DataServices.QUALEDOR
{
    public class ParentalConsentsDataServices : IParentalConsentsDataServices
    {
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        public ParentalConsentsDataServices(

            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }

        /// <summary>
        /// The URL uses context.StudentId, not the studentId argument, which defaults to -1 and
        /// goes only to the provider.
        /// </summary>
        public async Task<ICollection<ParentalConsentDTO>> StudentParentalConsentsAsync(int studentId = -1, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);

            var studentParentalConsentDTOs = await _serviceExecutor.GetAsync<ICollection<ParentalConsentDTO>>(
                    $"api/v1/qualedor/parentalconsents/StudentParentalConsents/{context.StudentId}",
                    context.ServiceToken);

            return studentParentalConsentDTOs;
        }

        public async Task SaveStudentParentalConsentsAsync(IList<int> grantedConsents, IList<int> revokedConsents, int studentId = -1, Models.Environment.QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, null, studentId);

            // The student id goes in userID and the contact id in ContactID. Granted [2, 5] gives
            // "2,5". An empty list gives "", and a null list makes string.Join throw
            // ArgumentNullException.
            var saveParentalConsentRequest = new SaveConsentsRequestDTO
            {
                userID = context.StudentId,
                ContactID = context.ContactId,
                GrantedParentalConsentTypes = string.Join(",", grantedConsents),
                RevokedParentalConsentTypes = string.Join(",", revokedConsents)
            };
            // No result is read back; any failure shows only through the executor call itself.
            await _serviceExecutor.PostAsync<SaveConsentsRequestDTO>("api/v1/qualedor/parentalconsents/SaveStudentParentalConsents",
                saveParentalConsentRequest,
                context.ServiceToken);
        }
    }
}
