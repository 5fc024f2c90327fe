/*
 * Fetches year lists and a student's timetable for a given date.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Curriculum;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Curriculum
{
    public interface ITimetableDataServices
	{
		/// <summary>
		/// Returns two year collections packed in a Tuple and read through Item1 and Item2.
		/// </summary>
		Task<Tuple<ICollection<YearDTO>, ICollection<YearDTO>>> GetYearsAsync(int studentId = -1, QUALEDORAccount account = null);

		Task<TimetableDTO> GetStudentTimetableAsync(DateTime dt, int studentId = -1, QUALEDORAccount account = null);
	}
}
