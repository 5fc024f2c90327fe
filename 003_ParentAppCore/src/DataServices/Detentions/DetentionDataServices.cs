/*
 * Fetches a student's detentions from the web service, using the executor's
 * GetAsyncDateTimeConverter call in place of plain GetAsync and returning the Detention collection
 * of the container.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Shared;
using ParentApp.Core.Contracts.DataServices.Detentions;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Detentions;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace ParentApp.Core.DataServices.Detentions
{
    public class DetentionDataServices : IDetentionDataServices
    {
        #region Private Fields
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        #endregion
        #region Constructors
        public DetentionDataServices(
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion
        public async Task<ICollection<DetentionDTO>> GetDetentionsAsync(int studentId = -1, QUALEDORAccount account = null)
        {
            // The studentId argument feeds the provider; the path uses context.StudentId.
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            // This is the only call in these services that uses the converter variant of the GET.
            var result = await _serviceExecutor.GetAsyncDateTimeConverter<TableContainer<DetentionDTO>>($"api/v1/detentions/qualedor/{context.StudentId}", context.ServiceToken);

            // The list is read from Detention rather than Table, and a null response throws
            // NullReferenceException.
            return result.Detention;
        }
    }
}
