using System;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    /// <summary>
    /// Data contract for EnrolledClubTripDTO, used to send and receive details for the club or trip a student is attending.
    /// </summary>
    public class EnrolledClubTripDTO
    {
        /// <summary>
        /// The ID of the club or trip in the database
        /// </summary>
        public int ClubID { get; set; }
        /// <summary>
        /// The name of the club or trip.
        /// </summary>
        public string ClubName { get; set; }
        /// <summary>
        /// Details of the teacher/s running the club or taking the students on the trip
        /// </summary>
        public string Teacher { get; set; }
        /// <summary>
        /// The next session date for the club or trip.
        /// </summary>
        public DateTime? NextSession { get; set; }
        /// <summary>
        /// The time of day when the session starts on its next session.
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// The session length in minutes.
        /// </summary>
        public int SessionLength { get; set; }
        /// <summary>
        /// Contact teacher's room
        /// </summary>
        public string Room { get; set; }
        /// <summary>
        /// Total cost of the club or trip
        /// </summary>
        public decimal Cost { get; set; }
        /// <summary>
        /// Contact teacher telephone number to use for further information.
        /// </summary>
        public int ContactTeacher { get; set; }
        /// <summary>
        /// day of the week
        /// </summary>
        public string DayOfTheWeek { get; set; }
        /// <summary>
        /// The first date that the club or trip will be attended
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// The last date that the club or trip will be attended
        /// </summary>
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// The friendly price of the club or trip, for display on the UI
        /// </summary>
        public String Price { get; set; }
        /// <summary>
        /// The cost of the club or trip
        /// </summary>
        public decimal DefaultCost { get; set; }


        /// <summary>
        /// Indicates whether the item listed is a Club or a Trip.
        /// </summary>
        public bool IsTrip { get; set; }
        /// <summary>
        /// Indicates whether a deposit is outstanding for the club/trip.
        /// </summary>
        public bool? IsOutstandingDeposit { get; set; }

        /// <summary>
        /// A calculated attribute to generate the start and end times of a session of the club/trip.
        /// </summary>
        public string SessionTime
        {
            get
            {
                // SessionLength is added as minutes, so StartTime 16:00 with SessionLength 45
                // gives "16:00 - 16:45". A negative length makes the end time come before the
                // start.
                var endTime = StartTime.AddMinutes(SessionLength);
                // Only hours and minutes appear, so the date is lost. Use NextSession, StartDate
                // or EndDate when the day of the session matters.
                return $"{StartTime:HH:mm} - {endTime:HH:mm}";
            }
        }
        /// <summary>
        /// OrderID of order for club/trip
        /// </summary>
        public int? OrderID { get; set; }
        /// <summary>
        /// Describing text for order item
        /// </summary>
        public string OrderItemDescription { get; set; }
        /// <summary>
        /// Price for order item
        /// </summary>
        public decimal? OrderItemPrice { get; set; }        
        /// <summary>
        /// Nullable here, unlike the decimal of the same name on AvailableClubTripDTO, so code that
        /// copies between the two must handle null.
        /// </summary>
        public decimal? VariablePriceMin { get; set; }
    }
}
