/*
 * Describes one calendar day: its status code and description, separate fill and text colours for
 * the AM and PM halves, and whether diary events exist.
 */
using Newtonsoft.Json;
using System;

namespace ParentApp.Core.Models.WebServices.Curriculum
{
     public class CalendarDayDTO
    {
        public int Index { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
        public DateTime Day { get; set; }
        public string YearName { get; set; }
        public string DayStatusCode { get; set; }
        public string DayStatusDescription { get; set; }

        public string AMColour { get; set; }
        public string PMColour { get; set; }
        public string AMTextColour { get; set; }
        public string PMTextColour { get; set; }

        public bool HasDiaryEvents { get; set; }

        /// <summary>
        /// Uses the current culture for the weekday name and date separator, giving the weekday, a
        /// dash, then day/month/year.
        /// </summary>
        public string DayFormatted { get => Day.ToString("dddd - dd/MM/yyyy"); }
    }
}
