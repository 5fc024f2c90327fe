/*
 * Builds the per-request web service context from an account, a linked user (school and user ids),
 * a student id and a service token. Both public overloads go through one private builder, which
 * fills any missing argument from the selected account's profile. The builder then fetches an
 * access token for that account and asks for a new one when the token's linked users do not
 * include the target school and user.
 */
using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core.Environment
{
    public class WebServiceContextProvider : IWebServiceContextProvider
    {
        private readonly IAccountStore _accountStore;
        private readonly IAccessTokenProvider _accessTokenProvider;

        public WebServiceContextProvider(IAccountStore accountStore, IAccessTokenProvider accessTokenProvider)
        {
            _accountStore = accountStore;
            _accessTokenProvider = accessTokenProvider;
        }
        public async Task<WebServiceContextBase> GetWebServiceContextAsync(Account account = null, LinkedUser linkedUser = null)
        {
            // Only QUALEDORAccount or null is accepted; null falls back to the selected account,
            // and any other account type throws.
            if (account is null)
            {
                return await CreateWebServiceContextAsync(null, linkedUser);
            }

            if (account is QUALEDORAccount branelorAccount)
            {
                return await CreateWebServiceContextAsync(branelorAccount, linkedUser);
            }

            throw new ArgumentException("account should be BRANELORAccount");
        }

        public async Task<WebServiceContext> GetWebServiceContextAsync(QUALEDORAccount account = null, LinkedUser linkedUser = null, int? studentId = null)
        {
            return await CreateWebServiceContextAsync(account, linkedUser, studentId);
        }

        private async Task<WebServiceContext> CreateWebServiceContextAsync(QUALEDORAccount account = null, LinkedUser linkedUser = null, int? studentId = null)
        {
            // The defaults must be applied in this order, because the linked user and the student
            // id are read from the profile of the account resolved here.
            account ??= _accountStore.GetSelectedAccount();
            linkedUser ??= new LinkedUser(account.AccountProfile.SchoolId, account.AccountProfile.UserId);
            studentId ??= account.AccountProfile.StudentId;

            var accessToken = await _accessTokenProvider.GetAccessTokenAsync(account);

            // A match needs both UserId and SchoolId, and a null LinkedUsers list also counts as
            // no match; the true argument below requests a refreshed token.
            if (accessToken.LinkedUsers?.FirstOrDefault(x => x.UserId == linkedUser.UserId && x.SchoolId == linkedUser.SchoolId) == null)
            {
                accessToken = await _accessTokenProvider.GetAccessTokenAsync(account, true);
            }

            return new WebServiceContext(new ServiceToken(accessToken, linkedUser), linkedUser.SchoolId, linkedUser.UserId, studentId.Value);
        }
    }
}
