/*
 * Reads and writes person records for the resolved QUALEDOR context: contact and student details,
 * other contacts, consent documents, user-defined fields and a student's needs data. Each method
 * asks the context provider for a contact id, a student id and a service token, puts the ids into
 * the route and calls the service executor with that token. Writes build a request object first.
 * Person details are sent as Base64-encoded JSON, consent ids as one comma-joined string, and
 * user-defined fields as a list of instance-id and value pairs. Several calls turn on enhanced
 * logging for the token before sending.
 */
using ParentApp.Core.DataServices.Base;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;
using ParentApp.Core.Models.WebServices.QUALEDOR.Payments;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Shared;
using Newtonsoft.Json;
using System.Text;
using Serilog;

namespace ParentApp.Core.DataServices.QUALEDOR
{
    /// <summary>
    /// Reads and writes contact, student, consent and custom-field data for the resolved QUALEDOR
    /// context.
    /// </summary>
    public class PersonDetailsDataServices : IPersonDetailsDataServices
    {
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;

        #region Constructors

        public PersonDetailsDataServices
        (
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider
        )
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion

        public async Task<QUALEDORPersonDetails> GetContactDetailsAsync(int studentContactId = -1, QUALEDORAccount? account = null)
        {
            // The studentContactId argument is handed to the provider as its studentId, so
            // context.StudentId in the route comes from it; -1 leaves the choice to the provider.
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account, studentId: studentContactId);
            context.ServiceToken.EnableEnhancedLogging = true;

            // The route puts the student id before the contact id under a contact segment;
            // GetStudentDetailsAsync uses the same ids without that segment.
            var personDetails =
                 await _serviceExecutor.GetAsync<QUALEDORPersonDetails>
                 ($@"api/v1/qualedor/personDetails/contact/{context.StudentId}/{context.ContactId}",
                     context.ServiceToken);

            return personDetails;
        }

        public async Task<QUALEDORPersonDetails> GetStudentDetailsAsync(int studentId = -1, QUALEDORAccount? account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account, studentId: studentId);
            context.ServiceToken.EnableEnhancedLogging = true;

            var personDetails =
                await _serviceExecutor.GetAsync<QUALEDORPersonDetails>
                ($@"api/v1/qualedor/personDetails/{context.StudentId}/{context.ContactId}",
                    context.ServiceToken);

            return personDetails;
        }

        public async Task SavePersonDetailsAsync(QUALEDORPersonDetails personDetails, QUALEDORAccount account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account);

            // The details are serialized to JSON, then to UTF-8 bytes, then to Base64, so they
            // travel as one string; for example the JSON {} becomes e30=.
            var jsonPersonDetails = JsonConvert.SerializeObject(personDetails);
            var encodedPersonDetails = Convert.ToBase64String(Encoding.UTF8.GetBytes(jsonPersonDetails));

            // AmendingUser is set to the resolved contact id, not to any id held inside
            // personDetails.
            var data = new
            {
                PersonDetails = encodedPersonDetails,
                AmendingUser = context.ContactId
            };
            // Enhanced logging is set after the payload is built and before the post, so it
            // applies to this save.
            context.ServiceToken.EnableEnhancedLogging = true;
            await _serviceExecutor.PostAsync
                ("api/v1/qualedor/personDetails/saveV2",
                    data,
                    context.ServiceToken);
        }

        public async Task<ICollection<ConsentDocumentDTO>> GetConsentDocumentsAsync(QUALEDORAccount account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account);

            var consentDocuments =
                await _serviceExecutor.GetAsync<ICollection<ConsentDocumentDTO>>
                ("api/v1/qualedor/personDetails/consentDocuments",
                    context.ServiceToken);

            return consentDocuments;
        }

        public async Task<ICollection<int>> GetUserConsentAsync(QUALEDORAccount account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account);
           
            // The route carries only the contact id, so the result does not depend on any student
            // selection.
            var documentIds =
                await _serviceExecutor.GetAsync<ICollection<int>>
                ($@"api/v1/qualedor/personDetails/getUserConsent/{context.ContactId}",
                    context.ServiceToken);

            return documentIds;
        }

        public async Task SaveUserConsentAsync(ICollection<int> documentIDs, QUALEDORAccount account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account);
           
            // The ids are comma-joined into one string: [3, 7] becomes "3,7", and an empty
            // collection sends an empty string.
            var data = new
            {
                PersonID = context.ContactId,
                DocumentIDs = string.Join(",", documentIDs),
            };

            await _serviceExecutor.PostAsync
                ("api/v1/qualedor/personDetails/saveUserConsent",
                    data,
                    context.ServiceToken);
        }

        /// <summary>
        /// This single-id overload posts the same shape to the same endpoint as the collection
        /// overload, with DocumentIDs holding one id; for example, 5 is sent as "5".
        /// </summary>
        public async Task SaveUserConsentAsync(int document, QUALEDORAccount account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account);

            var data = new
            {
                PersonID = context.ContactId,
                DocumentIDs = document.ToString() ?? "",
            };

            await _serviceExecutor.PostAsync
                ("api/v1/qualedor/personDetails/saveUserConsent",
                    data,
                    context.ServiceToken);
        }

        public async Task<ICollection<OtherContactDTO>> GetOtherContactsAsync(int studentId = -1, QUALEDORAccount? account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account, studentId: studentId);
            context.ServiceToken.EnableEnhancedLogging = true;

            // The route orders the ids student first, then contact, matching the details routes.
            return
                await _serviceExecutor.GetAsync<ICollection<OtherContactDTO>>
                ($@"api/v1/qualedor/personDetails/getothercontacts/{context.StudentId}/{context.ContactId}",
                    context.ServiceToken);
        }

        public async Task<ICollection<UserDefinedFieldDTO>> GetStudentUserDefinedFieldsAsync(bool isAdmission, int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);
            context.ServiceToken.EnableEnhancedLogging = true;

            // isAdmission is interpolated into the route as True or False. The ids appear contact
            // first, then student, which is the reverse of the details routes.
            var userDefinedFields =
                await _serviceExecutor.GetAsync<ICollection<UserDefinedFieldDTO>>
                ($@"api/v1/qualedor/personDetails/{context.ContactId}/{context.StudentId}/userdefinedfields/{isAdmission}",
                    context.ServiceToken);

            return userDefinedFields;
        }

        public async Task<ICollection<UserDefinedFieldDTO>> GetContactUserDefinedFieldsAsync(bool isAdmission, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);
            context.ServiceToken.EnableEnhancedLogging = true;

            // The literal text null fills the student segment, so this route carries no student
            // id.
            var userDefinedFields =
                await _serviceExecutor.GetAsync<ICollection<UserDefinedFieldDTO>>
                ($@"api/v1/qualedor/personDetails/{context.ContactId}/null/userdefinedfields/{isAdmission}",
                    context.ServiceToken);

            return userDefinedFields;
        }

        public async Task<StudentSEN> GetStudentSENAsync()
        {
            // This call uses the default context with no account or student argument, and a route
            // outside the qualedor prefix keyed only by the context's student id.
            var context = await _contextProvider.GetContextAsync();
            context.ServiceToken.EnableEnhancedLogging = true;

            var userDefinedFields =
                await _serviceExecutor.GetAsync<StudentSEN>
                ($@"api/v1/studentdetails/needs/{context.StudentId}",
                    context.ServiceToken);

            return userDefinedFields;
        }

        public async Task SaveUserDefinedFieldsAsync(ICollection<UserDefinedFieldDTO> userDefinedFields, bool isStudent, bool isAdmission, int studentId = -1, QUALEDORAccount? account = null)
        {
            QUALEDORDataServiceContext context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            // PersonId is the student when isStudent is true and the contact otherwise, while
            // UserID is the contact in both cases.
            int itemId = isStudent ? context.StudentId : context.ContactId;
            var saveUDFRequest = new SaveUDFsRequestDTO
            {
                PersonId = itemId,
                IsStudent = isStudent,
                IsAdmission = isAdmission,
                UserID = context.ContactId
            };

            // Only UdfInstanceId and Value are copied from each field, and an empty input still
            // posts a request with an empty Fields list.
            saveUDFRequest.Fields = new List<SaveUDFsRequestDTO.FieldDTO>();
            foreach (var udf in userDefinedFields)
            {
                saveUDFRequest.Fields.Add(new SaveUDFsRequestDTO.FieldDTO()
                {
                    UdfInstanceId = udf.UdfInstanceId,
                    Value = udf.Value
                });
            }


            // Enhanced logging is turned on just before the save is posted.
            context.ServiceToken.EnableEnhancedLogging = true;
            await _serviceExecutor.PostAsync
            ("api/v1/qualedor/personDetails/savepersonudfsV2",
                saveUDFRequest,
                    context.ServiceToken);
        }
    }
}
