/*
 * Reads behaviour event data: the events table configuration, all events for a year, and a paged
 * chronological list. Each method awaits a context first. The configuration call names no student,
 * while the other two put the context's student id and the year into the path.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.Behaviour;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Behaviour;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace ParentApp.Core.DataServices.Behaviour
{
    public class EventRecordsDataServices : IEventRecordsDataServices
    {
        #region Private Fields
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        #endregion
        #region Constructors
        public EventRecordsDataServices(
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion
        public async Task<ICollection<EventTableConfigurationDTO>> GetEventsTableConfigurationAsync(QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);

            // The response is deserialised straight into a collection, with no TableContainer to
            // unwrap.
            return await _serviceExecutor.GetAsync<ICollection<EventTableConfigurationDTO>>($"api/v1/eventRecords/qualedor/eventsTableConfiguration", context.ServiceToken);
        }
        /// <summary>
        /// The result is returned exactly as deserialised, with no null check.
        /// </summary>
        public async Task<BehaviourEventsCollection> GetBehaviourEventsAsync(int yearId, int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            var result = await _serviceExecutor.GetAsync<BehaviourEventsCollection>($"api/v1/eventRecords/qualedor/eventdetails/{context.StudentId}/{yearId}", context.ServiceToken);

            return result;
        }

        /// <summary>
        /// pageSize -1 and pageNumber 0 are the defaults and are written into the path as they are,
        /// so a default call ends in -1/0; no paging is applied here.
        /// </summary>
        public async Task<GetChronologicalBehaviourEventsResponseDTO> GetChronologicalBehaviourEventsAsync(int yearId, int pageSize = -1, int pageNumber = 0, int studentId = -1, QUALEDORAccount account = null)
        {
            // The studentId argument only feeds the provider; the path uses context.StudentId.
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            var result = await _serviceExecutor.GetAsync<GetChronologicalBehaviourEventsResponseDTO>($"api/v1/eventRecords/qualedor/chronologicalEventDetails/{context.StudentId}/{yearId}/{pageSize}/{pageNumber}", context.ServiceToken);

            return result;
        }
    }
}
