using ParentApp.Core.Models.MyChild.ParentsEvening;

namespace ParentApp.Core.Contracts.Managers.MyChild
{
    /// <summary>
    /// Handles booking parents' evening appointments, with changes kept until SaveChangesAsync.
    /// </summary>
    public interface IParentsEveningManager
    {
        /// <summary>
        /// Get a list of summaries for the parents evenings.
        /// </summary>
        Task<IEnumerable<ParentsEveningSummary>> GetParentsEveningsAsync();

        /// <summary>
        /// Get the complete structure for a parents evening. Includes all appointments and time slots.
        /// </summary>
        Task<ParentsEvening> GetParentsEveningAsync(int parentsEveningId);

        /// <summary>
        /// Update the available time slots for an appointment.
        /// </summary>
        Task UpdateAvailableTimeSlotsForAppointmentAsync(ParentsEvening parentsEvening, PEAppointment appointment);

        /// <summary>
        /// Book a time slot to the appointment.
        /// </summary>
        Task BookAppointmentAsync(ParentsEvening parentsEvening, PEAppointment appointment, PETimeSlot timeSlot);

        /// <summary>
        /// Cancel the appointment.
        /// </summary>
        Task CancelAppointmentAsync(ParentsEvening parentsEvening, PEAppointment appointment);

        /// <summary>
        /// Update suggested appointment times based on the student's arrival time to the parents evening.
        /// </summary>
        Task UpdateSuggestedAppointmentsAsync(ParentsEvening parentsEvening, PETimeSlot arrivalTime);

        /// <summary>
        /// Push any unsaved changes to the parents evening to the database.
        /// </summary>
        Task SaveChangesAsync(ParentsEvening parentsEvening);
    }
}
