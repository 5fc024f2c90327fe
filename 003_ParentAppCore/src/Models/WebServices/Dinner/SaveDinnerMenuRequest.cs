using System;
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.Dinner
{
    /// <summary>
    /// Books a meal: ChoicesIDs are the dishes chosen, by their menu item ids.
    /// </summary>
    public class SaveDinnerMenuRequest
    {
        public int StudentID { get; set; }
        public int ModifiedBy { get; set; }
        public int MealTypeID { get; set; }
        public DateTime SelectedDate { get; set; }
        public List<int> ChoicesIDs { get; set; }
    }
}
