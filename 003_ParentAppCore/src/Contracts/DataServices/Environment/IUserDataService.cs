/*
 * Account-level user operations: list the users for an account or an access token, build the
 * student and account switching contexts, change the password and preferred language, and fetch a
 * student photo.
 */
using AppFramework.Core.Models.WebServices.Authentication;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Environment
{
    public interface IUserDataService
	{
		/// <summary>
		/// invalidateTokenCache defaults to false; the overload below takes an AccessToken directly
		/// instead of an account.
		/// </summary>
		Task<IEnumerable<QUALEDORUserDTO>> GetAccountUsersAsync(QUALEDORAccount account = null, bool invalidateTokenCache = false);

		Task<IEnumerable<QUALEDORUserDTO>> GetAccountUsersAsync(AccessToken accessToken);

		Task<SwitchStudentContext> GetSwitchStudentContextAsync(bool isUsePreferredName);

		Task<SwitchAccountContext> GetSwitchAccountContextAsync();

		Task<ChangePasswordResult> ChangePasswordAsync(string currentPassword, string newPassword);

		Task ChangePreferredLanguageAsync(string languageId);

		Task<QUALEDORStudentPhoto> GetStudentPhotoAsync(int schoolId, int userId, int studentId);
	}
}
