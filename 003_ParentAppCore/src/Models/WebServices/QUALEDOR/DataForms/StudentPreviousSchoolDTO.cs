using System;
using AppFramework.Core.JsonConverters;
using Newtonsoft.Json;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.DataForms
{
    /// <summary>
    /// Data contract for StudentPreviousSchoolDTO, used to send and receive student previoud school data with the web services
    /// </summary>
    public class StudentPreviousSchoolDTO
    {
        /// <summary>
        /// ID of the previous school in the database
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// The ID of the Organisation Unit from which the student left
        /// </summary>
        public int SchoolID { get; set; }
        /// <summary>
        /// Description (name) of the school
        /// </summary>
        public string SchoolName { get; set; }
        /// <summary>
        /// Indicates whether current data is awaiting school approval 
        /// </summary>
        public bool IsPendingApproval => ID <= 0;

        /// <summary>
        /// Student's date of entry to the School
        /// </summary>
        [JsonConverter(typeof(DayMonthDateTimeConverter))]
        public DateTime DateOfEntry { get; set; }
        /// <summary>
        /// Student's date of leaving the School
        /// </summary>
        [JsonConverter(typeof(DayMonthDateTimeConverter))]
        public DateTime? DateOfLeaving { get; set; }

        /// <summary>
        /// Shows only the entry month and two-digit year when DateOfLeaving is null, e.g. "Sep 19";
        /// otherwise both dates, e.g. "Sep 19 - Jul 24". Day and time of day are dropped, and month
        /// names follow the current culture.
        /// </summary>
        public string EntryLeavingDatesFormatted => DateOfLeaving == null ? $"{DateOfEntry:MMM yy}" : $"{DateOfEntry:MMM yy} - {DateOfLeaving.Value:MMM yy}";
    }
}
