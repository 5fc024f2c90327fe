using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    /// <summary>
    /// Data contract for ClubTripDTO, used to send and receive Club and Trip information with the web services
    /// </summary>

    public class ClubTripDTO
    {
        /// <summary>
        /// Club and trip information (detail) associated with the club or trip
        /// </summary>
        public ICollection<QUALEDORClubInformationDTO> ClubInformation { get; set; }

        /// <summary>
        /// Collection of students associated with the club or trip - only used in CRM integration, not required in the app
        /// </summary>
        public ICollection<QUALEDORStudentDTO> StudentList { get; set; }
        /// <summary>
        /// Collection of attachments to be sent with and confirmation of club or trip booking
        /// </summary>
        public ICollection<ClubAttachmentDTO> ClubAttachmentList { get; set; }
        /// <summary>
        /// Collection of payment instalment configurations that can be applied to the club or trip payment
        /// </summary>
        public ICollection<ClubInstalmentsDTO> ClubInstalments { get; set; }
        /// <summary>
        /// Collection of dates on which the student will attend the club or trip
        /// </summary>
        public ICollection<ClubScheduleDTO> StudentClubSchedule { get; set; }
        /// <summary>
        /// Collection of student preferences that can restrict the days/times on which a student will be available to attend this club or trip
        /// </summary>
        public ICollection<StudentClubPreferencesDTO> StudentClubPreferences { get; set; }
        /// <summary>
        /// The costs associated with the cllub or trip
        /// </summary>
        public ICollection<ClubChargesDTO> ClubCharges { get; set; }
    }
}
