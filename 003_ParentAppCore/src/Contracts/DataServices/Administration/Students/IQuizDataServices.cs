/*
 * Asynchronous quiz contract: extended quiz details for a date, and a quiz resource file returned
 * as raw bytes.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Administration.Students;
using System;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Administration.Students
{
    public interface IQuizDataServices
	{

		Task<ExtendedQuizDetailsDTO> FindExtendedQuizDetailsAsync(DateTime dateTime, int studentId = -1, QUALEDORAccount account = null);

		/// <summary>
		/// Only quizId and resourceId are required; questionId defaults to 0, while studentId
		/// defaults to -1.
		/// </summary>
		Task<byte[]> GetQuizResourceFileAsync(int quizId, int resourceId, QUALEDORAccount account = null, int studentId = -1, int questionId = 0);
	}
}
