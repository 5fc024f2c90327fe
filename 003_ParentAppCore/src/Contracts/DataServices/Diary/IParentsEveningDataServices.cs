/*
 * Covers the parents' evening flow: find a student's evenings and their bookings, list a staff
 * member's time slots, then book or delete a slot. The auto-book pair first finds candidate slots
 * from a start hour and minute, then saves a collection of quick-book requests.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Diary;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Diary
{
    public interface IParentsEveningDataServices
	{
		Task<ICollection<ParentsEveningDTO>> FindStudentParentsEveningsAsync(int studentId = -1, QUALEDORAccount account = null);
		Task<ParentsEveningBookingsDTO> FindAppointmentsAsync(int parentsEveningID, int studentId = -1, QUALEDORAccount account = null);
		Task<ICollection<PETimeSlotDTO>> FindTimeSlotsAsync(int parentsEveningId, int employeeId, QUALEDORAccount account = null);
		Task BookTimeSlotAsync(PEBookRequestDTO request, int studentId = -1, QUALEDORAccount account = null);
		Task DeleteTimeSlotAsync(int appointmentId, QUALEDORAccount account = null);
		/// <summary>
		/// startHour and startMinute are strings, not numbers, so callers pass them as text.
		/// </summary>
		Task<ICollection<PEQuickBookAppointmentDTO>> AutoBookFindSlotsAsync(int parentsEveningID, string startHour, string startMinute, int studentId = -1, QUALEDORAccount account = null);
		Task AutoBookSaveTimeSlotsAsync(ICollection<PEQuickBookRequestDTO> quickBookRequests, QUALEDORAccount account = null);
	}
}
