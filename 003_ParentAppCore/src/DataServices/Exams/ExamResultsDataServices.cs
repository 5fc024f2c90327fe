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
    public class ExamResultsDataServices: IExamResultsDataServices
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
        /// Constructor ExamResultsDataServices.
        /// </summary>
        /// <param name="serviceExecutor">The service executor dependency which handles service requests.</param>
        /// <param name="contextProvider">The context provider for getting the data service execution context.</param>
        public ExamResultsDataServices(IServiceExecutor serviceExecutor, IDataServiceContextProvider contextProvider)
        {
            // Inject dependencies
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }

        /// <inheritdoc />
        public async Task<ICollection<ExamResultDTO>> GetResultsAsync(int studentId = -1, QUALEDORAccount account = null)
        {
            // A studentId of -1 leaves the choice of student to the context provider.
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);
            // Results are requested for the student ID that the context resolved.
            var qualedorProvider = await _serviceExecutor.GetAsync<TableContainer<ExamResultDTO>>($"api/v1/exams/qualedor/results/{context.StudentId}", context.ServiceToken);

            // A null response gives an empty list, though a non-null response whose Table is null
            // still returns null.
            return qualedorProvider != null ? qualedorProvider.Table : new List<ExamResultDTO>();
        }
    }
}
