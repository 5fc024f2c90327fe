using System;
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.Dinner
{
    /// <summary>
    /// The menus of a week the student can choose meals from, with the meals already chosen and
    /// the school's cut-off rules. DinnerMealSelectionAvailableDays has one row per dish of each
    /// menu on each day.
    /// </summary>
    public class DinnerMenuSelectionDTO
    {
        public decimal DinnerBalance { get; set; }
        public List<DinnerMenuSelectionWeekDTO> SelectionWeeks { get; set; }
        public List<DinnerMealSelectionAvailableDayDTO> DinnerMealSelectionAvailableDays { get; set; }
        public List<DinnerMenuRegisterDTO> DinnerMenuRegisters { get; set; }
        public DinnerMenuConfigSettingsDTO DinnerMenuConfigSettings { get; set; }
    }

    /// <summary>
    /// One dish of a menu on a day. Optional dishes with the same SortOrder are a choice of one.
    /// </summary>
    public class DinnerMealSelectionAvailableDayDTO
    {
        public bool IsPublished { get; set; }
        public DateTime CalendarDate { get; set; }
        public int DinnerMenuID { get; set; }
        public string DinnerMenuName { get; set; }
        public int MealTypeID { get; set; }
        public bool IsFSMEligible { get; set; }
        public decimal Charge { get; set; }
        public int DinnerMealChoiceItemID { get; set; }
        public string DinnerFoodOptionName { get; set; }
        public string DinnerFoodOptionDescription { get; set; }
        public string NutritionalInformation { get; set; }
        public string ImageString { get; set; }
        public bool IsOptional { get; set; }
        public int SortOrder { get; set; }
    }

    /// <summary>
    /// A dish the student is booked for.
    /// </summary>
    public class DinnerMenuRegisterDTO
    {
        public int DinnerRegisterID { get; set; }
        public int DinnerMealChoiceItemID { get; set; }
    }

    /// <summary>
    /// Whether the school lets parents choose meals, and when meals can no longer be chosen: a
    /// number of days ahead, or a day of the week (Monday is 1).
    /// </summary>
    public class DinnerMenuConfigSettingsDTO
    {
        public bool SelectMenuEnabled { get; set; }
        public bool CutOffEnabled { get; set; }
        public bool CutOffDaysCountEnabled { get; set; }
        public int CutOffDaysCount { get; set; }
        public bool CutOffWeekDayNumberEnabled { get; set; }
        public int CutOffWeekDayNumber { get; set; }
    }
}
