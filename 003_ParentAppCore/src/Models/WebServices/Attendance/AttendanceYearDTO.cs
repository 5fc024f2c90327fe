/*
 * Carries only a year's display name, the row shape of AttendanceDetailsDTO.Table4.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace ParentApp.Core.Models.WebServices.Attendance
{
    public class AttendanceYearDTO
    {
        public string YearName { get; set; }
    }
}
