/*
 * Obtains access tokens for parent accounts, each against the base address that the base address
 * store returns for a school. The two overrides serve the base provider for a single
 * QUALEDORAccount: both resolve the address of the profile's school, one to build a key and one to
 * request the token. GetAccessTokensAsync covers every school linked to an email instead. It
 * hashes the password once, then gathers tokens school by school.
 */
using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Contracts.WebServices.Authentication;
using AppFramework.Core.Environment;
using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;
using ParentApp.Core.Models.Environment;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IAccessTokenProvider = ParentApp.Core.Contracts.Environment.IAccessTokenProvider;

namespace ParentApp.Core.Environment
{
    /// <summary>
    /// Gets access tokens for QUALEDOR accounts against the base address of each account's school.
    /// </summary>
    public class AccessTokenProvider : AccessTokenProviderBase, IAccessTokenProvider
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IBaseAddressStore      _baseAddressStore;
        private readonly ILogger                _logger;

        public AccessTokenProvider(IPersistentObjectStore persistentObjectStore, IAuthenticationService authenticationService, IBaseAddressStore baseAddressStore) : base(persistentObjectStore)
        {
            _authenticationService = authenticationService;
            _baseAddressStore      = baseAddressStore;
            // Captures whichever Log.Logger is set when the provider is built, and tags its
            // entries with this class as source context.
            _logger                = Log.Logger.ForContext<AccessTokenProvider>();
        }

        protected override async Task<AccessToken> ExecuteGetAccessTokenAsync(Account account)
        {
            // The base class passes a general Account, but a school id is needed, which only
            // QUALEDORAccount carries.
            if (account is QUALEDORAccount qualedorAccount == false)
                throw new ArgumentException($"{nameof(account)} parameter should be an QUALEDOR account");

            // The address is always looked up for the parent user type, whatever account.UserType
            // holds, while the token request below passes account.UserType itself.
            string schoolBaseAddress = await _baseAddressStore.GetBaseAddressAsync(qualedorAccount.AccountProfile.SchoolId, UserType.Parent, false);

            return await _authenticationService.GetAccessTokenAsync(account.Username, account.Password, true, account.UserType, qualedorAccount.AccountProfile.SchoolId, schoolBaseAddress);
        }

        /// <summary>
        /// Builds the key from the school's base address and the username, so one username at two
        /// schools gives two keys; for address X and user jo the key is access_key_X_jo. A
        /// non-QUALEDOR account throws here too.
        /// </summary>
        protected override async Task<string> GetAccessTokenCacheKeyAsync(Account account)
        {
            if (account is QUALEDORAccount qualedorAccount == false)
                throw new ArgumentException($"{nameof(account)} parameter should be an QUALEDOR account");

            string schoolBaseAddress = await _baseAddressStore.GetBaseAddressAsync(qualedorAccount.AccountProfile.SchoolId, UserType.Parent, false);

            return $"access_key_{schoolBaseAddress}_{account.Username}";
        }

        public async Task<IEnumerable<AccessToken>> GetAccessTokensAsync(string email, BRANELORPassword password)
        {
            // Materialised once because the list is tested for emptiness and then enumerated, with
            // each entry used as an integer school id.
            var linkedSchools = (await _authenticationService.GetLinkedSchoolsAsync(email).ConfigureAwait(false)).ToList();

            if (linkedSchools.Any() == false)
            {
                throw new Exception("Email has no linked schools");
            }

            // The password is hashed once before the loop and updated in place, so the caller's
            // BRANELORPassword holds the hash afterwards.
            if (password.IsPasswordHashed == false)
            {
                var passwordString = await _authenticationService.GetHashedPasswordAsync(password.Value).ConfigureAwait(false);

                password.UpdatePassword(passwordString, true);
            }

            var accessTokens = new List<AccessToken>();

            foreach (int linkedSchool in linkedSchools)
            {
                try
                {
                    // Each school's address is resolved separately, and a null or empty address
                    // skips that school.
                    var baseAddress = await _baseAddressStore.GetBaseAddressAsync(linkedSchool, UserType.Parent, true).ConfigureAwait(false);

                    if (string.IsNullOrEmpty(baseAddress))
                        continue;

                    // Skips a school whose address already appears as a collected token's BaseUrl;
                    // e.g. schools 4 and 9 at address X: 4 adds a token, and 9 is skipped if that
                    // token's BaseUrl equals X.
                    if (accessTokens.FirstOrDefault(x => x.BaseUrl.Equals(baseAddress)) != null)
                        continue;

                    var result = await _authenticationService.GetAccessTokenAsync(email, password.Value, true, UserType.Parent, linkedSchool, baseAddress).ConfigureAwait(false);

                    if (result.LinkedUsers == null || result.LinkedUsers.Any() == false)
                    {
                        _logger.Error("Access token has no linked users for {SchoolId}", linkedSchool);
                        continue;
                    }

                    accessTokens.Add(result);
                }
                catch (Exception e)
                {
                    // A failure for one school, including its address lookup, is logged and the
                    // loop moves on, so the list returned can be empty even when schools were
                    // linked.
                    _logger.Error(e, "Can't get token for {SchoolId}", linkedSchool);
                }
            }

            return accessTokens;
        }
    }
}
