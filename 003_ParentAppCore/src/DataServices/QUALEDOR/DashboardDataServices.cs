/*
 * Sends a parent's comment on a published report to the dashboard endpoint. The context is taken
 * with no account or student, so it comes from the provider's defaults.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.Administration.Students;

namespace ParentApp.Core.DataServices.QUALEDOR
{
    public class DashboardDataServices : IDashboardDataServices
    {
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        public DashboardDataServices(

            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }

        #region Report

        public async Task SendReportCommentAsync(ReportDTO report, string reportComment)
        {
            var context = await _contextProvider.GetContextAsync();

            // The context's contact id is sent both as UserID in the body and in the URL path. The
            // report's id and published document name identify which report the comment is on.
            var request = new
            {
                UserID = context.ContactId,
                ReportDocumentID = report.ID,
                DocumentName = report.PublishedDocumentName,
                Comments = reportComment
            };

            await _serviceExecutor.PostAsync($"api/v1/qualedor/dashboard/SendReportComment/{context.ContactId}",
                request,
                context.ServiceToken);
        }

        #endregion Report
    }
}
