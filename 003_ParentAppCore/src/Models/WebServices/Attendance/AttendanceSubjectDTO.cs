/*
 * Identifies one subject with its display colour and year ID; AttendanceDetailsDTO.Table holds
 * these.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace ParentApp.Core.Models.WebServices.Attendance
{
    public class AttendanceSubjectDTO
    {
        public int SubjectID { get; set; }
        public string SubjectName { get; set; }
        public string SubjectColour { get; set; }
        public int YearID { get; set; }
    }
}
