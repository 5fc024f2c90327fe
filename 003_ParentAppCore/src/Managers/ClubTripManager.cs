/*
 * Adds clubs and trips to the shopping basket with a timed reservation, and releases those
 * reservations when club or trip items leave the basket. The constructor subscribes to basket
 * messages through the weak-reference messenger. For each removed club or trip item it starts a
 * reservation removal without waiting for it to finish. AddClubTripToBasket places a reservation,
 * looks up its ID, fetches the club details and the configured hold time, then passes all of these
 * to the basket.
 */
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Models.ClubTrip;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Store;
using Serilog;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.Messaging;
using ParentApp.Core.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using System;
using System.Linq;
using System.Threading.Tasks;
using ParentApp.Core.Models.WebServices.QUALEDOR.Orders;

namespace ParentApp.Core.Managers
{
    public class ClubTripManager : IClubTripManager
    {
        private readonly IAppEnvironment _appEnvironment;
        private readonly IClubsTripsDataServices _clubsTripsDataServices;

        public ClubTripManager(IAppEnvironment appEnvironment,
            IClubsTripsDataServices clubsTripsDataServices)
        {
            _appEnvironment = appEnvironment;
            _clubsTripsDataServices = clubsTripsDataServices;
            // The weak registration does not keep this manager alive. Only Remove and RemoveAll
            // messages are acted on, and other basket actions are ignored.
            WeakReferenceMessenger.Default.Register<ClubTripManager, BasketAction>(this, (r, m) =>
            {
                if (m.BasketActionType == BasketActionType.Remove || m.BasketActionType == BasketActionType.RemoveAll)
                {

                    var clubTripItems = m.BasketItems.OfType<ClubTripBasketItem>();
                    foreach (var clubTripBasketItem in clubTripItems)
                    {
                        // The removal is started without being awaited, so the message handler
                        // returns at once. A failure is only logged.
                        _clubsTripsDataServices.RemoveClubBasketReservationAsync(clubTripBasketItem.ReservationId, null)
                            .SafeFireAndForget(ex =>
                            {
                                Log.ForContext<ClubTripManager>().Error(ex, "Cancel paid club reservation failed");
                            });
                    }
                }
            });
        }

        /// <summary>
        /// Places the hold before reading the reservation list, so the new reservation ID can be
        /// found. If no reservation for this club and child comes back, the item is added with ID -1.
        /// </summary>
        public async Task AddClubTripToBasket(QUALEDORAvailableClub availableClub, PaymentOptionSelection selection, Student student)
        {
            await _clubsTripsDataServices.CheckAndPlaceClubBasketReservationAsync(availableClub.AvailableClubTripDTO.ClubID, -1, null);
            var reservations = await _clubsTripsDataServices.GetClubBasketReservationAsync(null);
            // Matches on both club and student, so a reservation for the same club held for
            // another child is not picked up.
            var reservation = reservations.BasketReservations.FirstOrDefault(i => i.ClubID == availableClub.AvailableClubTripDTO.ClubID && i.StudentID == student.Id);
            int reservationId = -1;
            if (reservation != null)
            {
                reservationId = reservation.BasketClubReservationID;
            }
            var clubInformation =
                await _clubsTripsDataServices.GetClubDetailsAsync(availableClub.AvailableClubTripDTO.ClubID, false, -1, null);
            // The configured duration is in minutes; for example, 15 gives 900 seconds.
            int reservationDuration = _appEnvironment.SchoolConfiguration.QUALEDORClubBasketReservationDuration * 60; // in seconds
            // Trips use their own configured duration instead of the club duration.
            if (availableClub.GroupType == BRANELORGroupType.Trips)
            {
                reservationDuration = _appEnvironment.SchoolConfiguration.QUALEDORTripsBasketReservationDuration * 60;
            }
            // If no club details come back, FirstOrDefault passes null as the club information.
            _appEnvironment.ShoppingBasket.AddClubTrip(availableClub,
                clubInformation.ClubInformation.FirstOrDefault(), 
                selection, 
                reservationDuration,
                reservationId,
                student);
        }
    }
}
