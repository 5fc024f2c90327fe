/*
 * Places an available club into the basket for a student, using the chosen payment option.
 */
using ParentApp.Core.Models.ClubTrip;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Store;

namespace ParentApp.Core.Contracts.Managers
{
    public interface IClubTripManager
    {
        Task AddClubTripToBasket(QUALEDORAvailableClub availableClub, PaymentOptionSelection selection, Student student);
    }
}
