/*
 * One numbered payment instalment for a club, with a decimal amount and a due date that may be
 * null.
 */
using System;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips
{
    public class ClubInstalmentsDTO
    {
        public int ClubInstalmentID { get; set; }
        public int ClubID { get; set; }
        public int InstalmentNumber { get; set; }
        public Decimal Amount { get; set; }
        public DateTime? DueDate { get; set; }
    }
}
