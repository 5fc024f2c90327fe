using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.WebServices.Authentication;

/// <summary>
/// Signs in against the directory server (linked schools, password hash) and a school's server
/// (access token). The routes are listed at the top of AuthenticationService.
/// </summary>
public interface IAuthenticationService
{
    /// <summary>
    /// The ids of the schools the email is linked to; empty when none.
    /// </summary>
    Task<IEnumerable<int>> GetLinkedSchoolsAsync(string email);

    /// <summary>
    /// The hash of the password as the servers store and compare it.
    /// </summary>
    Task<string> GetHashedPasswordAsync(string password);

    /// <summary>
    /// Signs in at the school server at baseAddress. The token's BaseUrl is baseAddress.
    /// </summary>
    Task<AccessToken> GetAccessTokenAsync(string username, string password, bool isPasswordHashed, UserType userType, int schoolId, string baseAddress);
}
