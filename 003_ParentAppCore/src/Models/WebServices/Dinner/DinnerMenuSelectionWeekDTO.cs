/*
 * A dinner menu selection week, given by its start and end dates.
 */
using System;

namespace ParentApp.Core.Models.WebServices.Dinner
{
    public class DinnerMenuSelectionWeekDTO
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
