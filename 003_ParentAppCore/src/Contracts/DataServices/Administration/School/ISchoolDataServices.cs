/*
 * Asynchronously fetches school details and the school logo as raw bytes; only the logo call takes
 * an account, which defaults to null.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Administration.School;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Administration.School
{
    public interface ISchoolDataServices
	{
		Task<SchoolDTO> GetSchoolDetailsAsync();

		Task<byte[]> GetSchoolLogoAsync(QUALEDORAccount account = null);
	}
}
