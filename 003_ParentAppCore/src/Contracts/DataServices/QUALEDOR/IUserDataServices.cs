/*
 * Sends a message to the school, lists all teachers or a student's teachers, changes the password,
 * and records user activity.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.QUALEDOR
{
    public interface IUserDataServices
    {
		/// <summary>
		/// reportId is a nullable int defaulting to null, so a message can be sent without a report
		/// id.
		/// </summary>
		Task SendMessageToSchoolAsync(string subject, string body, int? reportId = null);

		Task<ICollection<TeacherDTO>> GetTeachersAsync(QUALEDORAccount account = null);

		Task<ICollection<TeacherDTO>> GetTeachersForStudentAsync(QUALEDORAccount account = null);

		/// <summary>
		/// Returns ChangePasswordResult, the same type as IUserDataService.ChangePasswordAsync.
		/// </summary>
		Task<ChangePasswordResult> UpdateUserPasswordAsync(string oldPassword, string newPassword, QUALEDORAccount account = null);

		Task SaveUserActivityAsync(QUALEDORUserActivityType activityType, int studentId = -1, QUALEDORAccount account = null);
	}
}
