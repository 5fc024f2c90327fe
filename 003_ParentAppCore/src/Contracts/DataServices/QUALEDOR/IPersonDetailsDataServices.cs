/*
 * Reads and saves contact and student details, consent documents and the user's consents, other
 * contacts, user-defined fields for students and contacts, and student SEN data.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.DataForms;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.QUALEDOR
{
    public interface IPersonDetailsDataServices
    {
		/// <summary>
		/// The optional id here is studentContactId rather than studentId, though it also defaults
		/// to -1.
		/// </summary>
		Task<QUALEDORPersonDetails> GetContactDetailsAsync(int studentContactId = -1, QUALEDORAccount account = null);

		Task<QUALEDORPersonDetails> GetStudentDetailsAsync(int studentId = -1, QUALEDORAccount account = null);

		Task SavePersonDetailsAsync(QUALEDORPersonDetails personDetails, QUALEDORAccount account = null);

		Task<ICollection<ConsentDocumentDTO>> GetConsentDocumentsAsync(QUALEDORAccount account = null);

		Task<ICollection<int>> GetUserConsentAsync(QUALEDORAccount account = null);

		/// <summary>
		/// Two overloads save consent: this one takes a collection of document ids, the next a
		/// single document id.
		/// </summary>
		Task SaveUserConsentAsync(ICollection<int> documentIDs, QUALEDORAccount account = null);

		Task SaveUserConsentAsync(int document, QUALEDORAccount account = null);

		Task<ICollection<OtherContactDTO>> GetOtherContactsAsync(int studentId = -1, QUALEDORAccount account = null);

		Task<ICollection<UserDefinedFieldDTO>> GetStudentUserDefinedFieldsAsync(bool isAdmission, int studentId = -1, QUALEDORAccount account = null);

		Task<ICollection<UserDefinedFieldDTO>> GetContactUserDefinedFieldsAsync(bool isAdmission, QUALEDORAccount account = null);

		Task<StudentSEN> GetStudentSENAsync();

		/// <summary>
		/// isStudent and isAdmission are required flags placed before the optional student id and
		/// account.
		/// </summary>
		Task SaveUserDefinedFieldsAsync(ICollection<UserDefinedFieldDTO> userDefinedFields, bool isStudent, bool isAdmission, int studentId = -1, QUALEDORAccount account = null);
	}
}
