using System;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    /// <summary>
    /// Data contract for AvailableClubTripDTO, used to send and receive Club and Trip data with the web services
    /// </summary>
    public class AvailableClubTripDTO
    {
        /// <summary>
        /// ID of the club/trip in the database
        /// </summary>
        public int ClubID { get; set; }
        /// <summary>
        /// The name of the club/trip.
        /// </summary>
        public string ClubName { get; set; }
        /// <summary>
        /// The members of staff teaching on the club/trip.
        /// </summary>
        public string Teacher { get; set; }
        /// <summary>
        /// The date of the next session of the club/trip.
        /// </summary>
        public string NextSession { get; set; }
        /// <summary>
        /// The day of the week on which the club/trip next occurs.
        /// </summary>
        public string DayOfTheWeek { get; set; }
        /// <summary>
        /// The time of day when the club/trip starts on its next session.
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// The duration of the club/trip, in minutes.
        /// </summary>
        public int Duration { get; set; }
        /// <summary>
        /// The cost of the club/trip.
        /// </summary>
        public decimal Cost { get; set; }
        /// <summary>
        /// The remaining spaces available for the club/trip.
        /// </summary>
        public string SpacesAvailable { get; set; }

        /// <summary>
        /// A description of the method of payment for the club/trip.
        /// </summary>
        public string ChargeType { get; set; }
        /// <summary>
        /// Indicates whether the item listed is a Club or a Trip.
        /// </summary>
        public bool IsTrip { get; set; }
        /// <summary>
        /// Indicates whether the club/trip allowed part payment (instalments).
        /// </summary>
        public bool IsPartPay { get; set; }

        /// <summary>
        /// A calculated attribute to generate the start and end times of a session of the club/trip.
        /// </summary>
        public string SessionTime
        {
            get
            {
                // Duration is added as minutes, so StartTime 15:30 with Duration 90 gives "15:30 -
                // 17:00".
                var endTime = StartTime.AddMinutes(Duration);
                // Only the time of day is printed. A session that passes midnight shows an end
                // earlier than its start, e.g. "23:00 - 01:00".
                return $"{StartTime:HH:mm} - {endTime:HH:mm}";
            }
        }

        /// <summary>
        /// Nullable, so a missing value stays null rather than becoming zero.
        /// </summary>
        public int? QUALEDORBuyingOption { get; set; }
        public decimal VariablePriceMin { get; set; }
    }
}
