/*
 * Fetches a student's report list, a single report file and on-report records from the web
 * service. The list methods unwrap the Table of a TableContainer response. The single report is
 * requested by posting fields copied from a ReportDTO, such as one taken from the list, and the
 * returned text is decoded to bytes.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Shared;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Administration.Students;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace ParentApp.Core.DataServices.Administration.Students
{
    public class StudentDetailsDataServices : IStudentDetailsDataServices
    {
        #region Private Fields
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        #endregion
        #region Constructors
        public StudentDetailsDataServices(
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion
        #region Public Methods
        public async Task<ICollection<ReportDTO>> GetReportsAsync(int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            var result = await _serviceExecutor.GetAsync<TableContainer<ReportDTO>>($"api/v1/studentDetails/reports/{context.StudentId}", context.ServiceToken);

            // A null response throws NullReferenceException here; an empty table is returned as it
            // is.
            return result.Table;
        }

        public async Task<byte[]> GetReportAsync(ReportDTO report, QUALEDORAccount account = null)
        {
            // Only the account is passed, not a student id; the report is identified by the path
            // sent in the request body.
            var context = await _contextProvider.GetContextAsync(account);

            // report must not be null, since its DMSPath, FormatType and IsEncrypted are read
            // straight into the request.
            var request = new GetReportRequestDTO
            {
                filePath = report.DMSPath,
                fileExtension = report.FormatType,
                IsEncrypted = report.IsEncrypted
            };

            var result = await _serviceExecutor.PostAsync<GetReportRequestDTO, string>($"api/v1/studentDetails/report", request, context.ServiceToken);

            // Same clean-up as the school logo: strip the jpg data-URL prefix and all quotes, then
            // decode the base64.
            result = result.Replace("data:image/jpg;base64,", "").Replace("\"", "");

            return Convert.FromBase64String(result);
        }

        public async Task<ICollection<OnReportDTO>> GetStudentOnReportDetailsAsync(int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            var result = await _serviceExecutor.GetAsync<TableContainer<OnReportDTO>>($"api/v1/studentdetails/onReport/{context.StudentId}", context.ServiceToken);

            return result.Table;
        }
        #endregion
    }
}
