/*
 * Reads a student's dinner menu selection for a date range, saves or deletes meal selections, and
 * fetches the student's dinner details.
 */
using ParentApp.Core.Models.Dinner;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Dinner;
using System;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Dinner
{
    public interface IDinnerDataServices
    {
		/// <summary>
		/// Has no Async suffix but still returns a Task; both dates are nullable.
		/// </summary>
		Task<DinnerMenuSelectionDTO> FindStudentDinnerMenuDetails(DateTime? startDate, DateTime? endDate, int studentId = -1, QUALEDORAccount account = null);
		Task SaveDinnerMenuSelectionAsync(DinnerMenu dinnerMenu, int studentId = -1, QUALEDORAccount account = null);
		Task DeleteStudentMealSelectionAsync(int registerId, QUALEDORAccount account = null);
		Task<StudentDinnerDetailsDTO> FindStudentDinnerDetailsAsync(int studentId = -1, QUALEDORAccount account = null);
	}
}
