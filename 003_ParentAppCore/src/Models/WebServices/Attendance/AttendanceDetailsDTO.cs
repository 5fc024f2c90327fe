/*
 * Groups six collections named Table through Table5, each typed to a different attendance DTO. No
 * attribute renames them, so binding by name has to use these positional names as they stand.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.Attendance
{
    public class AttendanceDetailsDTO
    {
        public ICollection<AttendanceSubjectDTO> Table { get; set; }
        public ICollection<AttendanceSubjectMarkDTO> Table1 { get; set; }
        public ICollection<AttendanceDayDTO> Table2 { get; set; }
        public ICollection<AttendanceMarkDTO> Table3 { get; set; }
        public ICollection<AttendanceYearDTO> Table4 { get; set; }
        public ICollection<AttendanceSummaryDTO> Table5 { get; set; }
    }
}
