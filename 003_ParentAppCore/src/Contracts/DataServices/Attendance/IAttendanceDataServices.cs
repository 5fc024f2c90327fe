/*
 * Fetches attendance events for a single date and attendance details for a year id, both
 * asynchronously.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Attendance;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Attendance{
    public interface IAttendanceDataServices
    {
        /// <summary>
        /// subjectId comes last and defaults to -1, so a caller giving only a subject must use a
        /// named argument or pass the earlier defaults.
        /// </summary>
        Task<ICollection<AttendanceEventDTO>> GetAttendanceEventsAsync(DateTime attendanceDate, int studentId = -1, QUALEDORAccount account = null, int subjectId = -1);

        Task<AttendanceDetailsDTO> GetStudentAttendanceDetailsAsync(int yearId, int studentId = -1, QUALEDORAccount account = null, int subjectId = -1);

    }
}
