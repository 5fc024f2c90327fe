/*
 * Fetches a student's dinner balance as text and parses it into a decimal.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using System.Threading.Tasks;
using System;
using System.Globalization;

namespace ParentApp.Core.DataServices.Administration.Students
{
    public class StudentDinnerDataServices : IStudentDinnerDataServices
    {
        #region Private Fields
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        #endregion
        #region Constructors
        public StudentDinnerDataServices(
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion
        public async Task<decimal> GetDinnerBalanceAmountAsync(int studentId = -1, QUALEDORAccount account = null)
        {
            // studentId defaults to -1 and is handed to the provider; the path uses the context's
            // student id.
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            var result = await _serviceExecutor.GetAsync($"api/v1/students/{context.StudentId}/dinnerbalance", context.ServiceToken);

            // Invariant culture makes a body such as 12.50 parse as twelve and a half whatever the
            // device culture; non-numeric text throws FormatException and null throws
            // ArgumentNullException.
            return Decimal.Parse(result, CultureInfo.InvariantCulture);
        }
    }
}
