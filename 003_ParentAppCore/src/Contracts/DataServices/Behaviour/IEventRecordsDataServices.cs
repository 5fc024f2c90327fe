/*
 * Fetches the event table configuration, behaviour events for a year, and a paged chronological
 * list of behaviour events.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Behaviour;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Behaviour
{
    public interface IEventRecordsDataServices
    {
		Task<ICollection<EventTableConfigurationDTO>> GetEventsTableConfigurationAsync(QUALEDORAccount account = null);

		Task<BehaviourEventsCollection> GetBehaviourEventsAsync(int yearId, int studentId = -1, QUALEDORAccount account = null);

		/// <summary>
		/// pageSize defaults to -1 and pageNumber to 0; passing studentId while leaving the paging
		/// defaults needs a named argument.
		/// </summary>
		Task<GetChronologicalBehaviourEventsResponseDTO> GetChronologicalBehaviourEventsAsync(int yearId, int pageSize = -1, int pageNumber = 0, int studentId = -1, QUALEDORAccount account = null);
	}
}
