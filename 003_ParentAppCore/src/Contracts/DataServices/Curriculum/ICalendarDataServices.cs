/*
 * Retrieves the academic calendar asynchronously for an optional account, which defaults to null.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Curriculum;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Curriculum
{
    public interface ICalendarDataServices
	{
		Task<AcademicCalendarDTO> GetAcademicCalendarAsync(QUALEDORAccount account = null);
	}
}
