/*
 * Reads quiz data for a student: extended details for a day and a resource file as bytes. Both
 * methods await a context built from the optional account and studentId, and both put the
 * context's student id into the path.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Administration.Students;
using System;
using System.Threading.Tasks;

namespace ParentApp.Core.DataServices.Administration.Students
{
    public class QuizDataServices : IQuizDataServices
    {
        #region Private Fields
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        #endregion
        #region Constructors
        public QuizDataServices(
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion
        public async Task<ExtendedQuizDetailsDTO> FindExtendedQuizDetailsAsync(DateTime dt, int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            // Date segments are day, month, year, matching the homework route, with no zero
            // padding.
            var result = await _serviceExecutor.GetAsync<ExtendedQuizDetailsDTO>($"api/v1/qualedor/quiz/extendeddetails/{context.StudentId}/{dt.Day}/{dt.Month}/{dt.Year}", context.ServiceToken);

            return result;
        }
        public async Task<byte[]> GetQuizResourceFileAsync(int quizId, int resourceId, QUALEDORAccount account = null, int studentId = -1, int questionId = 0)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            // questionId defaults to 0, so a call made without one ends the path with the quiz id,
            // the resource id and then 0.
            var result = await _serviceExecutor.GetAsync($"api/v1/students/{context.StudentId}/quizzes/resources/{quizId}/{resourceId}/{questionId}", context.ServiceToken);

            // Removes JSON quotes only; the rest must be valid base64, or FromBase64String throws
            // FormatException.
            result = result.Replace("\"", "");

            return Convert.FromBase64String(result);
        }
    }
}
