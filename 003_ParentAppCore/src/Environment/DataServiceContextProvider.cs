/*
 * Builds the per-call context for data requests, defaulting to the selected account's school, user
 * and student. It fetches an access token, and if that token does not list the requested linked
 * user, it fetches a fresh token once before wrapping it with the linked user and ids.
 */
using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.DataServices.Base;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core.Environment;

public class DataServiceContextProvider : IDataServiceContextProvider
{
    private readonly IAccountStore _accountStore;
    private readonly IAccessTokenProvider _accessTokenProvider;

    public DataServiceContextProvider(IAccountStore accountStore, IAccessTokenProvider accessTokenProvider)
    {
        _accountStore = accountStore;
        _accessTokenProvider = accessTokenProvider;
    }

    public async Task<QUALEDORDataServiceContext> GetContextAsync(QUALEDORAccount? account = null, LinkedUser? linkedUser = null, int? studentId = null, bool invalidateTokenCache = false)
    {
        account ??= _accountStore.GetSelectedAccount();
        linkedUser ??= new LinkedUser(account.AccountProfile.SchoolId, account.AccountProfile.UserId);
        // Null, zero or negative student ids fall back to the profile's student. For example, a
        // studentId of 0 becomes the stored student id.
        if (!studentId.HasValue || studentId.Value < 1)
        {
            studentId = account.AccountProfile.StudentId;
        }

        var accessToken = await _accessTokenProvider.GetAccessTokenAsync(account, invalidateTokenCache);
        var foundLinkedUser = accessToken.LinkedUsers?.FirstOrDefault(x => x.UserId == linkedUser.UserId && x.SchoolId == linkedUser.SchoolId);
        if (foundLinkedUser == null)
        {
            // The forced refresh is used as returned, even if it still does not list the linked
            // user.
            accessToken = await _accessTokenProvider.GetAccessTokenAsync(account, true);
        }

        return new QUALEDORDataServiceContext(new ServiceToken(accessToken, linkedUser), linkedUser.SchoolId.ToString(), linkedUser.UserId, studentId.Value);
    }
}
