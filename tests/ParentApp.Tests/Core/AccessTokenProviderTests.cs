/*
 * Checks the token caching in AccessTokenProviderBase using a subclass whose sign-in returns
 * tokens numbered by call count ("username-n") with a chosen lifetime. A cached token is reused
 * while it is unexpired. It is replaced when a refresh is asked for, and also when it has expired.
 * The SignIns count shows how many times the provider actually signed in.
 */
using AppFramework.Core.Environment;
using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;
using AppFramework.Core.Persistence;

namespace ParentApp.Tests.Core;

public class AccessTokenProviderTests
{
    private class TestAccount : Account
    {
        public TestAccount(string username) : base(username, "hash", UserType.Parent)
        {
        }
    }

    /// <summary>
    /// Signs in by handing out numbered tokens that last the given time.
    /// </summary>
    private class CountingTokenProvider : AccessTokenProviderBase
    {
        private readonly TimeSpan _lifetime;

        /// <summary>
        /// Each provider stores through its own in-memory settings, so cached tokens never carry
        /// over between tests.
        /// </summary>
        public CountingTokenProvider(TimeSpan lifetime) : base(new PersistentObjectStore(new MemoryPersistenceService()))
        {
            _lifetime = lifetime;
        }

        public int SignIns { get; private set; }

        protected override Task<AccessToken> ExecuteGetAccessTokenAsync(Account account)
        {
            SignIns++;
            // The token text tells which sign-in produced it. A negative lifetime gives a token
            // that is already past ExpiresAt when it is handed out.
            return Task.FromResult(new AccessToken { Token = $"{account.Username}-{SignIns}", ExpiresAt = DateTimeOffset.UtcNow + _lifetime });
        }

        /// <summary>
        /// Tokens are cached per username.
        /// </summary>
        protected override Task<string> GetAccessTokenCacheKeyAsync(Account account) => Task.FromResult($"access_key_{account.Username}");
    }

    [Fact]
    public async Task TokenIsKeptUntilRefreshIsAsked()
    {
        var provider = new CountingTokenProvider(TimeSpan.FromHours(1));
        var account = new TestAccount("parent@example.org");

        var first = await provider.GetAccessTokenAsync(account);
        var second = await provider.GetAccessTokenAsync(account);
        // Passing true forces a new sign-in (the second one). The read after it returns this new
        // token, so a refresh also replaces the cached value.
        var refreshed = await provider.GetAccessTokenAsync(account, true);
        var afterRefresh = await provider.GetAccessTokenAsync(account);

        Assert.Equal("parent@example.org-1", first.Token);
        Assert.Equal(first.Token, second.Token);
        Assert.Equal("parent@example.org-2", refreshed.Token);
        Assert.Equal(refreshed.Token, afterRefresh.Token);
        Assert.Equal(2, provider.SignIns);
    }

    [Fact]
    public async Task ExpiredTokenIsRenewed()
    {
        // A lifetime of -1 second makes the first token expired at once, so the next call signs in
        // again and gets "-2".
        var provider = new CountingTokenProvider(TimeSpan.FromSeconds(-1));
        var account = new TestAccount("parent@example.org");

        await provider.GetAccessTokenAsync(account);
        var second = await provider.GetAccessTokenAsync(account);

        Assert.Equal("parent@example.org-2", second.Token);
    }
}
