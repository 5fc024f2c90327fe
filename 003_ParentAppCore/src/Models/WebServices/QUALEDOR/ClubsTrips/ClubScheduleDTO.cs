using System;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    /// <summary>
    /// Data contract for ClubScheduleDTO, used to send and receive Club and Trip schedules with the web services
    /// </summary>

    public class ClubScheduleDTO
    {
        /// <summary>
        /// WeekBeginning date is the Monday for the week that this schedule item relates to
        /// </summary>
        public DateTime WeekBeginning { get; set; }
        /// <summary>
        /// A string of the week beginning date - Not used in the app, due to issues in de-serialising dates on iOS
        /// </summary>
        public string WeekBeginningString { get; set; }
        /// <summary>
        /// English language description of the day of the week this schedule item relates to
        /// </summary>
        public string DayOfTheWeek { get; set; }
        /// <summary>
        /// ClubScheduleID of schedule item in the database
        /// </summary>
        public int ClubScheduleID { get; set; }
        /// <summary>
        /// The exact date and time of the club or trip
        /// </summary>
        public DateTime SessionDate { get; set; }
        /// <summary>
        /// IsDayUnavailable indicates that the day is potentially available for a club or trip session, but is not available for the student due to the student's personal preferences
        /// </summary>
        public bool IsDayUnavailable { get; set; }
        /// <summary>
        /// IsClubAvailable indicates that the day is available for a club or trip session, although not necessarily booked for this student
        /// </summary>
        public bool IsClubAvailable { get; set; }
        /// <summary>
        /// IsScheduled indicates that current session is booked for the relevant student
        /// </summary>
        public bool IsScheduled { get; set; }

        /// <summary>
        /// ChargeCode assocaited with club or trip session schedule
        /// </summary>
        public string ChargeCode { get; set; }
        /// <summary>
        /// ChargeName associated with club or trip session schedule
        /// </summary>
        public string ChargeName { get; set; }
        /// <summary>
        /// ChargeCost associated with club or trip session schedule
        /// </summary>
        public decimal ChargeCost { get; set; }
        /// <summary>
        /// IsDayRemovable indicates whether the reservation can be removed from the student's schedule
        /// </summary>
        public bool IsDayRemovable { get; set; }
    }
}
