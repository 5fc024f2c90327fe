/*
 * Identifies an academic year and its year group by ID and name, with the DateTime the year
 * starts.
 */
using ParentApp.Core.Extensions;
using System;
using System.Text.Json.Serialization;

namespace ParentApp.Core.Models.WebServices.Curriculum
{
    public class YearDTO
    {
        public int YearID { get; set; }
        public string YearName { get; set; }
        public int YearGroupID { get; set; }
        public string YearGroupName { get; set; }
        public DateTime YearStartDate { get; set; }
    }
}
