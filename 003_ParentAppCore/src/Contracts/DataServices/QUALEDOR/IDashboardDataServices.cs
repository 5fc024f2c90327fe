/*
 * Sends a comment on a report; this call takes no account argument.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Administration.Students;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.QUALEDOR
{
    public interface IDashboardDataServices
	{
		Task SendReportCommentAsync(ReportDTO report, string reportComment);
	}
}
