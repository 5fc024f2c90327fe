/*
 * Reads attendance for a student: the events on one date and the details for a school year, each
 * optionally narrowed by subject. Both methods await a context and put its student id in the path.
 * When no subject is given, subjectId is sent literally as -1.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.Attendance;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Attendance;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;

namespace ParentApp.Core.DataServices.Attendance
{
    public class AttendanceDataServices : IAttendanceDataServices
    {
        #region Private Fields
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        #endregion
        #region Constructors
        public AttendanceDataServices(
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion
        public async Task<ICollection<AttendanceEventDTO>> GetAttendanceEventsAsync(DateTime attendanceDate, int studentId = -1, QUALEDORAccount account = null, int subjectId = -1)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            // This route orders the date year, month, day, unlike the day-first homework and quiz
            // routes.
            var result = await _serviceExecutor.GetAsync<AppFramework.Core.Models.WebServices.Shared.TableContainer<AttendanceEventDTO>>($"api/v1/attendance/qualedor/tableRawData/{context.StudentId}/{attendanceDate.Year}/{attendanceDate.Month}/{attendanceDate.Day}/{subjectId}", context.ServiceToken);

            // A null response becomes an empty list, so callers can enumerate the result without a
            // null check.
            if (result == null)
            {
                return new List<AttendanceEventDTO>();
            }

            return result.Table;
        }
        public async Task<AttendanceDetailsDTO> GetStudentAttendanceDetailsAsync(int yearId, int studentId = -1, QUALEDORAccount account = null, int subjectId = -1)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            // yearId and subjectId go into the path as given, so yearId 7 with the default subject
            // ends the path in 7/-1.
            var result = await _serviceExecutor.GetAsync<AttendanceDetailsDTO>($"api/v1/attendance/qualedor/details/{context.StudentId}/{yearId}/{subjectId}", context.ServiceToken);

            return result;
        }
    }
}
