/*
 * Builds the app's real account, token and context services over in-memory persistence and a
 * loopback server whose answers are set up front. The directory answer points school 1 at /school1
 * on the same server, where the token answer is served. The provider chain runs from the stores
 * through AccessTokenProvider to DataServiceContextProvider. Disposing stops the server.
 */
using AppFramework.Core.Extensions;
using AppFramework.Core.Persistence;
using AppFramework.Core.WebServices;
using ParentApp.Core.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Tests.Core;

namespace ParentApp.Tests.AppCore;

/// <summary>
/// The app's own account, token and context classes joined as the app joins them, for a parent
/// signed in to school 1 as user 10 with student 100, against a loopback server that is both the
/// directory and school 1's server.
/// </summary>
public sealed class SignedInParent : IDisposable
{
    public SignedInParent()
    {
        Server.Answer("GET", "/directory/api/v1/directory/schools/1/baseAddress", $"\"{Server.Address}/school1\"");
        // The linked user in this token answer, school 1 user 10, matches the AccountProfile
        // below.
        Server.Answer("POST", "/school1/api/v1/authentication/token", "{\"Token\":\"token-1\",\"ExpiresIn\":3600,\"LinkedUsers\":[{\"SchoolId\":1,\"UserId\":10}]}");

        // One persistence is shared by ObjectStore and AccountStore, so both read and write the
        // same values.
        var persistence = new MemoryPersistenceService();
        ObjectStore = new PersistentObjectStore(persistence);
        AccountStore = new AccountStore(persistence, ObjectStore);
        var options = new AppFrameworkOptions { DirectoryServerAddress = Server.Address + "/directory" };
        BaseAddressStore = new BaseAddressStore(options);
        AuthenticationService = new AuthenticationService(options);
        AccessTokenProvider = new AccessTokenProvider(ObjectStore, AuthenticationService, BaseAddressStore);
        ContextProvider = new DataServiceContextProvider(AccountStore, AccessTokenProvider);

        Account = new QUALEDORAccount("parent@example.org", "hash", new AccountProfile(1, 10, 100));
        AccountStore.AddAccount(Account);
        AccountStore.SetSelectedAccount(Account);
    }

    /// <summary>
    /// Property initializers run before the constructor body, so Server.Address can be used there.
    /// </summary>
    public LoopbackServer Server { get; } = new();
    public PersistentObjectStore ObjectStore { get; }
    public AccountStore AccountStore { get; }
    public BaseAddressStore BaseAddressStore { get; }
    public AuthenticationService AuthenticationService { get; }
    public AccessTokenProvider AccessTokenProvider { get; }
    public DataServiceContextProvider ContextProvider { get; }
    public ServiceExecutor ServiceExecutor { get; } = new();
    public QUALEDORAccount Account { get; }

    public void Dispose() => Server.Dispose();
}
