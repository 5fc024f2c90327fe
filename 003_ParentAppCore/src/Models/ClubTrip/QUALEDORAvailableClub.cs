/*
 * Pairs an available club or trip with its optional payment option and group type, and derives the
 * cost text and the enrol button label shown for it.
 */
using ParentApp.Core.Models.Store;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;

namespace ParentApp.Core.Models.ClubTrip
{
    public class QUALEDORAvailableClub
    {
        public AvailableClubTripDTO AvailableClubTripDTO { get; set; }
        public PaymentOption PaymentOption { get; set; }
        public BRANELORGroupType GroupType { get; set; }

        /// <summary>
        /// The checks run in order. A RunningBalance charge shows the cost even when a payment
        /// option exists. Otherwise, no option means "Free", fixed instalments show the total with
        /// a suffix, and any other option supplies its own text. A cost of 12.5 renders as £12.50.
        /// </summary>
        public string ClubCostDescription
        {
            get
            {
                if (AvailableClubTripDTO.ChargeType == "RunningBalance")
                {
                    return $"£{AvailableClubTripDTO.Cost:F2}";
                }

                if (PaymentOption == null)
                {
                    return "Free";
                }

                if (PaymentOption is FixedInstallmentsPriceOption)
                {
                    return $"£{AvailableClubTripDTO.Cost:F2} in installments";
                }

                return PaymentOption.PriceDescription;
            }
        }

        /// <summary>
        /// The label depends only on whether a payment option is set, not on the charge type.
        /// </summary>
        public string EnrolActionTitle
        {
            get
            {
                if (PaymentOption != null)
                {
                    return "Add to Basket";
                }

                return "Enrol Now";
            }
        }
    }
}
