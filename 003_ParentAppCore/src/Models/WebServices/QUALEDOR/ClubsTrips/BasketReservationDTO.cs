using System;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    /// <summary>
    /// Data contract for BasketReservationDTO, used to send and receive details of the temporary reservation of a place on a club or trip in a student's basket.
    /// </summary>
    public class BasketReservationDTO
    {
        /// <summary>
        /// The ID of the temporary reservation (BasketClubReservation)
        /// </summary>
        public int BasketClubReservationID { get; set; }
        /// <summary>
        /// The ID of the club or trip for which the reservation relates
        /// </summary>
        public int ClubID { get; set; }
        /// <summary>
        /// The name of the club or trip for which the reservation relates
        /// </summary>
        public string ClubName { get; set; }
        /// <summary>
        /// The ID of the student for whom the reservation applies.
        /// </summary>
        public int StudentID { get; set; }
        /// <summary>
        /// The name of the student for whom the reservation applies.
        /// </summary>
        public string StudentName { get; set; }
        /// <summary>
        /// The date and time at which the reservation will expire
        /// </summary>
        public DateTime ReservationExpires { get; set; }
        /// <summary>
        /// The price of the club or trip
        /// </summary>
        public decimal Cost { get; set; }
        /// <summary>
        /// Duration in minutes until the reservation will expire
        /// </summary>
        public int RemainingDuration { get; set; }
        /// <summary>
        /// Indicates whether cash payment of the club or trip is enabled for this organisation.
        /// </summary>
        public bool IsOfflinePaymentEnabled { get; set; }
        /// <summary>
        /// The cost of the club or trip deposit (if payment in instalments is enabled).
        /// </summary>
        public decimal Deposit { get; set; }
        /// <summary>
        /// ProductID of club or trip in CRM
        /// </summary>
        public int ProductID { get; set; }
    }
}
