using System.Collections.Generic;
using System.Threading.Tasks;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Shared;
using ParentApp.Core.Contracts.DataServices.Exams;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Exams;

namespace ParentApp.Core.DataServices.Exams
{
    /// <summary>
    /// Contains the implementation of exam data service methods.
    /// </summary>
    public class ExamDataServices: IExamDataServices
    {
        /// <summary>
        /// The service executor dependency which handles service requests.
        /// </summary>
        private readonly IServiceExecutor _serviceExecutor;
        
        /// <summary>
        /// The context provider for getting the data service execution context.
        /// </summary>
        private readonly IDataServiceContextProvider _contextProvider;

        /// <summary>
        /// Constructor ExamDataServices.
        /// </summary>
        /// <param name="serviceExecutor">The service executor dependency which handles service requests.</param>
        /// <param name="contextProvider">The context provider for getting the data service execution context.</param>
        public ExamDataServices(IServiceExecutor serviceExecutor, IDataServiceContextProvider contextProvider)
        {
            // Inject dependencies
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }

        /// <inheritdoc />
        public async Task<ICollection<ExamTimetableDTO>> GetExamTimetableAsync(int studentId = -1, QUALEDORAccount account = null)
        {
            // The studentId is passed to the context provider, and the context's StudentId is what
            // goes into the URL.
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);
            // This route has no v1 segment, unlike the other endpoints.
            var availableResult = await _serviceExecutor.GetAsync<TableContainer<ExamTimetableDTO>>($"api/qualedor/studentexams/timetable/{context.StudentId}", context.ServiceToken);
            // A null response gives an empty list rather than null, so callers can enumerate the
            // result directly.
            return availableResult != null ? availableResult.Table : new List<ExamTimetableDTO>();
        }
    }
}
