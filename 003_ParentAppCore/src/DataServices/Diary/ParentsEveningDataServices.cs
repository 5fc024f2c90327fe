/*
 * Handles parents' evening booking: it lists a student's evenings, their bookings and an
 * employee's time slots, books or deletes a slot, and finds and saves automatic bookings. Every
 * method awaits a context first. The GET paths are built from the context's student and contact
 * ids. The POSTs send DTOs whose contact and student fields are filled from the context. Nothing
 * here enforces an order between the calls or checks that an evening id came from an earlier list.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Shared;
using Newtonsoft.Json;
using ParentApp.Core.Contracts.DataServices.Diary;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Diary;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace ParentApp.Core.DataServices.Diary
{
    public class ParentsEveningDataServices : IParentsEveningDataServices
    {
        #region Private Fields
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        #endregion
        #region Constructors
        public ParentsEveningDataServices(
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion
        public async Task<ICollection<ParentsEveningDTO>> FindStudentParentsEveningsAsync(int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            var result = await _serviceExecutor.GetAsync<TableContainer<ParentsEveningDTO>>($"api/v1/parentsevening/qualedor/findParentsEvenings/{context.StudentId}", context.ServiceToken);

            return result.Table;
        }
        public async Task<ParentsEveningBookingsDTO> FindAppointmentsAsync(int parentsEveningId, int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            // The context's contact id follows the student id, so bookings are asked for per
            // student and contact pair.
            var result = await _serviceExecutor.GetAsync<ParentsEveningBookingsDTO>($"api/v1/parentsevening/qualedor/findAppointments/{parentsEveningId}/{context.StudentId}/{context.ContactId}", context.ServiceToken);

            return result;
        }
        public async Task<ICollection<PETimeSlotDTO>> FindTimeSlotsAsync(int parentsEveningId, int employeeId, QUALEDORAccount account = null)
        {
            // No studentId is passed; slots are asked for by evening, employee and the context's
            // contact id.
            var context = await _contextProvider.GetContextAsync(account);

            var result = await _serviceExecutor.GetAsync<TableContainer<PETimeSlotDTO>>($"api/v1/parentsevening/qualedor/findTimeSlots/{parentsEveningId}/{employeeId}/{context.ContactId}", context.ServiceToken);

            return result.Table;
        }
        public async Task BookTimeSlotAsync(PEBookRequestDTO request, int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            // Any contactID or studentID set by the caller is overwritten, so the request goes out
            // for the context's contact and student, and the caller's object is changed in place.
            request.contactID = context.ContactId;
            request.studentID = context.StudentId;

            var body = JsonConvert.SerializeObject(request);

            await _serviceExecutor.PostAsync("api/v1/parentsevening/qualedor/bookTimeSlot", request, context.ServiceToken);
        }

        /// <summary>
        /// Only the account is used; the appointment id alone identifies the slot to delete.
        /// </summary>
        public async Task DeleteTimeSlotAsync(int appointmentId, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);

            // The appointment id is sent as a string, so 42 becomes "42".
            var request = new PEDeleteTimeSlotRequestDTO { parentsEveningAppointmentID = appointmentId.ToString() };

            await _serviceExecutor.PostAsync("api/v1/parentsevening/qualedor/deleteTimeSlot", request, context.ServiceToken);
        }

        public async Task<ICollection<PEQuickBookAppointmentDTO>> AutoBookFindSlotsAsync(int parentsEveningId, string startHour, string startMinute, int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);
            // startHour and startMinute are joined by an underscore into one segment, so "09" and
            // "30" give 09_30; as strings, they keep whatever padding the caller passed.
            var query = $"api/v1/parentsevening/qualedor/autoBookFindSlots/{parentsEveningId}/{context.StudentId}/{context.ContactId}/{startHour}_{startMinute}";

            // The reply is deserialised straight into a collection, with no TableContainer.
            var result = await _serviceExecutor.GetAsync<ICollection<PEQuickBookAppointmentDTO>>(query, context.ServiceToken);

            return result;
        }
        /// <summary>
        /// Every request in the collection is stamped with the same contact id, and with the default
        /// student id when it carries none, before the single post. An empty collection is still posted.
        /// </summary>
        public async Task AutoBookSaveTimeSlotsAsync(ICollection<PEQuickBookRequestDTO> quickBookRequests, QUALEDORAccount account = null)
        {
            // No studentId is passed, so the contact id and any missing student id stamped on each
            // request come from the provider's default context.
            var context = await _contextProvider.GetContextAsync(account);

            // A null collection throws NullReferenceException here, before anything is posted.
            foreach (var request in quickBookRequests)
            {
                request.contactID = context.ContactId;
                if (request.studentID == default)
                    request.studentID = context.StudentId;
            }

            // The whole collection is sent in one POST rather than one POST per request.
            await _serviceExecutor.PostAsync("api/v1/parentsevening/qualedor/autoBookSaveTimeSlots", quickBookRequests, context.ServiceToken);
        }
    }
}
