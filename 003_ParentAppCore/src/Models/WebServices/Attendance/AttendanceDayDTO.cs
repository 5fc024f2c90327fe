/*
 * Holds one calendar day of attendance as plain settable properties: the day, its status code, and
 * the start date, year and month number of its month.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace ParentApp.Core.Models.WebServices.Attendance
{
    public class AttendanceDayDTO
    {
        public int MonthName { get; set; }
        public int Year { get; set; }
        public DateTime MonthStartDate { get; set; }
        public DateTime Day { get; set; }
        public string DayStatusCode { get; set; }
    }
}
