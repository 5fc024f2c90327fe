using ParentApp.Core.Models.ClubTrip;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.QUALEDOR
{
    public interface IClubsTripsDataServices
    {
        /// <summary>
        /// Gets all active Clubs currently available for the passed Student Id. If the passed Student Id is -1 (i.e. not set),
        /// then simply gets available Clubs for the current QUALEDORAccount (which if the account is a single student login, will
        /// always be the active student.)
        /// </summary>
        /// <param name="studentId">The id of the student for whom to find available Clubs. If not passed, defaults to -1.</param>
        /// <param name="account">The account data may need to be queried for when finding available Clubs:
        /// If null is passed, the currently configured QUALEDORAccount will be used. </param>
        /// <returns>A Task which returns a Collection of Clubs available to the passed or retrieved Student.</returns>
        Task<ICollection<QUALEDORAvailableClub>> GetAvailableClubsTripsAsync(BRANELORGroupType groupType, int studentId = -1, QUALEDORAccount account = null);

        /// <summary>
        /// groupType decides whether clubs or trips are listed; -1 and null defaults apply as
        /// above.
        /// </summary>
        Task<ICollection<EnrolledClubTripDTO>> GetEnrolledClubsTripsAsync(BRANELORGroupType groupType, int studentId = -1, QUALEDORAccount account = null);
        Task<ICollection<AvailableClubTripDTO>> FindClubWaitingListAsync(BRANELORGroupType groupType, int studentId = -1, QUALEDORAccount account = null);
        /// <summary>
        /// Returns a bool, so a refused add shows up as false rather than an exception.
        /// </summary>
        Task<bool> AddToClubWaitingListAsync(int clubId, int studentId = -1, QUALEDORAccount account = null);
        Task RemoveFromClubWaitingListAsync(int clubId, int studentId = -1, QUALEDORAccount account = null);
        Task<ClubTripDTO> GetClubDetailsAsync(int clubId, bool downloadAttachmentData = false, int studentId = -1, QUALEDORAccount account = null);
        /// <summary>
        /// Checks first and places a reservation only if the check passes; the result says whether
        /// it was placed.
        /// </summary>
        Task<bool> CheckAndPlaceClubBasketReservationAsync(int clubId, int studentId = -1, QUALEDORAccount account = null);
        Task<BasketReservationCollection> GetClubBasketReservationAsync(QUALEDORAccount account = null);
        Task RemoveClubBasketReservationAsync(int reservationId, QUALEDORAccount account = null);
        /// <summary>
        /// Enrolment likewise checks before acting and reports success as a bool.
        /// </summary>
        Task<bool> CheckAndEnrolStudentAsync(int clubId, int studentId = -1, QUALEDORAccount account = null);
		/// <summary>
		/// clubId is a string here, unlike the int ids in the other methods; booked and cancelled
		/// sessions are saved in one call.
		/// </summary>
		Task<bool> SaveStudentClubSchedulesAsync(string clubId, ICollection<ClubSession> bookedSessions, ICollection<ClubSession> cancelledSessions, QUALEDORAccount account = null);
		Task SaveStudentPreferencesAsync(int clubId, ICollection<StudentPreferencesDaySelectionDTO> daySelections, int studentId = -1, QUALEDORAccount account = null);

		/// <summary>
		/// studentId has no default, so wraparound reservations always name a student.
		/// </summary>
		Task WraparoundClubReservationAsync(int studentId, IEnumerable<ClubSession> sessions, QUALEDORAccount account = null);
	}
}
