/*
 * Reads timetable data for a student: the lists of years and the timetable for a given date. Both
 * methods await a context from the optional account and studentId and send the context's student
 * id.
 */
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Shared;
using ParentApp.Core.Contracts.DataServices.Curriculum;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Curriculum;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;

namespace ParentApp.Core.DataServices.Curriculum
{
    public class TimetableDataServices : ITimetableDataServices
    {
        #region Private Fields
        private readonly IServiceExecutor _serviceExecutor;
        private readonly IDataServiceContextProvider _contextProvider;
        #endregion
        #region Constructors
        public TimetableDataServices(
            IServiceExecutor serviceExecutor,
            IDataServiceContextProvider contextProvider)
        {
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }
        #endregion
        public async Task<Tuple<ICollection<YearDTO>, ICollection<YearDTO>>> GetYearsAsync(int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            // The response holds two tables of YearDTO, returned as Item1 and Item2 of a tuple in
            // that order.
            var result = await _serviceExecutor.GetAsync<TableContainer<YearDTO, YearDTO>>($"/api/v1/timetable/qualedor/years/{context.StudentId}", context.ServiceToken);

            // A null response throws NullReferenceException when Table is read.
            return Tuple.Create(result.Table, result.Table1);
        }
        public async Task<TimetableDTO> GetStudentTimetableAsync(DateTime dt, int studentId = -1, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);

            // Unlike the other routes, the date travels in the query string, with the day under
            // the key date, so Day 9 gives date=9.
            var result = await _serviceExecutor.GetAsync<TimetableDTO>($"api/v1/timetable/qualedor/studentTimetableByWeekStart?studentid={context.StudentId}&year={dt.Year}&month={dt.Month}&date={dt.Day}", context.ServiceToken);

            return result;
        }
    }
}
