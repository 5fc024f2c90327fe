using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Environment;

/// <summary>
/// Keeps each account's token in the persistent object store under the key the subclass gives, and
/// asks the subclass for a new one when refresh is asked for, none is kept or the kept one has
/// expired.
/// </summary>
public abstract class AccessTokenProviderBase : IAccessTokenProviderBase
{
    private readonly IPersistentObjectStore _persistentObjectStore;

    protected AccessTokenProviderBase(IPersistentObjectStore persistentObjectStore)
    {
        _persistentObjectStore = persistentObjectStore;
    }

    public async Task<AccessToken> GetAccessTokenAsync(Account account, bool forceRefresh = false)
    {
        var cacheKey = await GetAccessTokenCacheKeyAsync(account);

        if (!forceRefresh && _persistentObjectStore.HasObject<AccessToken>(cacheKey))
        {
            var cachedToken = _persistentObjectStore.GetObject<AccessToken>(cacheKey);
            if (!cachedToken.IsExpired)
            {
                return cachedToken;
            }
        }

        var accessToken = await ExecuteGetAccessTokenAsync(account);
        _persistentObjectStore.InsertObject(cacheKey, accessToken);
        return accessToken;
    }

    /// <summary>
    /// Signs the account in and returns its new token.
    /// </summary>
    protected abstract Task<AccessToken> ExecuteGetAccessTokenAsync(Account account);

    /// <summary>
    /// The key the account's token is kept under.
    /// </summary>
    protected abstract Task<string> GetAccessTokenCacheKeyAsync(Account account);
}
