using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    /// <summary>
    /// Data contract for BasketReservationCollection, used to send and receive a collection of basket reservations for club or trip.
    /// </summary>
    public class BasketReservationCollection
    {
        /// <summary>
        /// A collection of BasketReservationDTO objects
        /// </summary>
        public ICollection<BasketReservationDTO> BasketReservations { get; set; }
    }
}
