using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Contracts.Environment;

public interface IAccessTokenProviderBase
{
    /// <summary>
    /// The account's cached token while it is valid; a new one when forceRefresh is set, when none
    /// is cached or when the cached one has expired.
    /// </summary>
    Task<AccessToken> GetAccessTokenAsync(Account account, bool forceRefresh = false);
}
