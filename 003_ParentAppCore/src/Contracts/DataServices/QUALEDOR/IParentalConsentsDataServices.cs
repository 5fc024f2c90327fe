/*
 * Reads a student's parental consents and saves changes as two lists of ids.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.QUALEDOR
{
    public interface IParentalConsentsDataServices
    {
		Task<ICollection<ParentalConsentDTO>> StudentParentalConsentsAsync(int studentId = -1, QUALEDORAccount account = null);

		/// <summary>
		/// Granted and revoked consents are passed in separate lists within a single call.
		/// </summary>
		Task SaveStudentParentalConsentsAsync(IList<int> grantedConsents, IList<int> revokedConsents, int studentId = -1, QUALEDORAccount account = null);
	}
}
