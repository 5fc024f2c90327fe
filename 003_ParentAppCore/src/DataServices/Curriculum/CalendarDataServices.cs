/*
 * Fetches the school's academic calendar from the web service in one call and returns the
 * deserialised DTO unchanged.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.Curriculum;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Curriculum;
using System.Threading.Tasks;

namespace ParentApp.Core.DataServices.Curriculum
{
    public class CalendarDataServices : ICalendarDataServices
    {
        #region Private Fields
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        #endregion
        #region Constructors
        public CalendarDataServices(
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion
        public async Task<AcademicCalendarDTO> GetAcademicCalendarAsync(QUALEDORAccount account = null)
        {
            // Only the account is passed, so the call is not tied to a student, and the context
            // supplies just the service token.
            var context = await _contextProvider.GetContextAsync(account);

            // The path carries no ids; the token is the only context sent with the request.
            var result = await _serviceExecutor.GetAsync<AcademicCalendarDTO>($"api/v1/calendars/qualedor/academiccalendar", context.ServiceToken);

            return result;
        }
    }
}
