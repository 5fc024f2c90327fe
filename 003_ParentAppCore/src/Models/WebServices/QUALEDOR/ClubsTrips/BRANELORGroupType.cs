/*
 * Three group kinds with fixed values 1 to 3; the default 0 names none of them.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    public enum BRANELORGroupType
    {
        Clubs = 1,
        Trips = 2,
        WraparoundCare = 3
    }
}
