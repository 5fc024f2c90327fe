/*
 * Totals one student's attendance marks by group. Each of the five groups (Present, Absent,
 * UAbsent, Late, NotTaken) repeats the same four fields: a count, a colour, a display name and a
 * meaning. TotalMarks is a separate value and is not computed here from the group counts.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace ParentApp.Core.Models.WebServices.Attendance
{
    public class AttendanceSummaryDTO
    {
        public int StudentID { get; set; }
        public int TotalMarks { get; set; }

        public int PresentMarks { get; set; }
        public string PresentColour { get; set; }
        public string PresentMarkMeaningName { get; set; }
        public string PresentMarkMeaning { get; set; }

        public int AbsentMarks { get; set; }
        public string AbsentColour { get; set; }
        public string AbsentMarkMeaningName { get; set; }
        public string AbsentMarkMeaning { get; set; }

        public int UAbsentMarks { get; set; }
        public string UAbsentColour { get; set; }
        public string UAbsentMarkMeaningName { get; set; }
        public string UAbsentMarkMeaning { get; set; }

        public int LateMarks { get; set; }
        public string LateColour { get; set; }
        public string LateMarkMeaningName { get; set; }
        public string LateMarkMeaning { get; set; }

        public int NotTakenMarks { get; set; }
        public string NotTakenColour { get; set; }
        public string NotTakenMarkMeaningName { get; set; }
        public string NotTakenMarkMeaning { get; set; }

    }
}
