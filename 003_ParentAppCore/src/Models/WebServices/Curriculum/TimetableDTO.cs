/*
 * Maps a three-table timetable response through JsonProperty names: Table to timetable periods,
 * Table1 to system periods and Table2 to week beginnings. Three nested classes give the row
 * shapes. Each row type carries a WeekBeginningDate, which can relate rows across the three lists.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.Curriculum
{
    public class TimetableDTO
    {
        [JsonProperty("Table")]
        public ICollection<TimetablePeriod> TimetablePeriods { get; set; }
        [JsonProperty("Table1")]
        public ICollection<SystemPeriod> SystemPeriods { get; set; }
        [JsonProperty("Table2")]
        public ICollection<WeekBeginning> WeekBeginnings { get; set; }

        /// <summary>
        /// One scheduled lesson row: Periods is held as text, and the row carries both its start
        /// and end DateTimes plus collection and calendar identifiers.
        /// </summary>
        public class TimetablePeriod
        {
            public int CollectionID { get; set; }
            public string Periods { get; set; }
            public string SystemPeriodName { get; set; }
            public string Subject { get; set; }
            public string Class { get; set; }
            public string TeacherName { get; set; }
            public string SubjectColour { get; set; }
            public DateTime WeekBeginningDate { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public int CalendarModelID { get; set; }
            public int CalendarID { get; set; }
        }

        /// <summary>
        /// Names a system period with its start time kept as a string, not a TimeSpan, for a given
        /// week.
        /// </summary>
        public class SystemPeriod
        {
            public string SystemPeriodName { get; set; }
            public string StartTime { get; set; }
            public DateTime WeekBeginningDate { get; set; }
        }

        public class WeekBeginning
        {
            public DateTime WeekBeginningDate { get; set; }
            public DateTime StartDate { get; set; }
        }
    }
}
