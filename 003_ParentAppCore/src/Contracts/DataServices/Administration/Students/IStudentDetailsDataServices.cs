/*
 * Lists a student's reports, downloads one report's content as bytes, and lists on-report details;
 * every call takes an optional student id and account.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Administration.Students;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Administration.Students
{
    public interface IStudentDetailsDataServices
	{
		Task<ICollection<ReportDTO>> GetReportsAsync(int studentId = -1, QUALEDORAccount account = null);

		/// <summary>
		/// Takes a whole ReportDTO rather than an id, so a caller needs one in hand, such as an
		/// item from GetReportsAsync.
		/// </summary>
		Task<byte[]> GetReportAsync(ReportDTO report, QUALEDORAccount account = null);

		Task<ICollection<OnReportDTO>> GetStudentOnReportDetailsAsync(int studentId = -1, QUALEDORAccount account = null);
	}
}
