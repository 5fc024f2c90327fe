/*
 * One dinner with its date, menu name, meal description and cost.
 */
using System;

namespace ParentApp.Core.Models.WebServices.Dinner
{
    public class DinnerDetailsDTO
    {
        public DateTime DinnerDate { get; set; }
        public string DinnerMenuName { get; set; }
        public string MealDescription { get; set; }
        public decimal Cost { get; set; }
    }
}
