/*
 * Returns a student's exam results as a collection, with the same optional student id and account.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Exams;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Exams
{
    public interface IExamResultsDataServices
	{
		Task<ICollection<ExamResultDTO>> GetResultsAsync(int studentId = -1, QUALEDORAccount account = null);
	}
}
