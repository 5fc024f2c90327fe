/*
 * Tests AccountStoreBase's saved account list and selected account through a small Account
 * subclass that carries a StudentId. Two stores built over one MemoryPersistenceService read the
 * same saved data. This lets the test check what survives a new store instance, and how the
 * selection moves as accounts are removed.
 */
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Environment;
using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;
using AppFramework.Core.Persistence;
using Newtonsoft.Json;

namespace ParentApp.Tests.Core;

public class AccountStoreTests
{
    private class TestAccount : Account
    {
        /// <summary>
        /// Json.NET uses this constructor to rebuild the account when it is read back, which is how
        /// the get-only StudentId is restored.
        /// </summary>
        [JsonConstructor]
        public TestAccount(string username, string password, int studentId) : base(username, password, UserType.Admin)
        {
            StudentId = studentId;
        }

        public int StudentId { get; }
    }

    private class TestAccountStore : AccountStoreBase<TestAccount>
    {
        public TestAccountStore(IPersistenceService persistenceService) : base(persistenceService, new PersistentObjectStore(persistenceService))
        {
        }
    }

    [Fact]
    public void SelectionIsKeptAndMovesWhenTheSelectedAccountGoes()
    {
        var persistence = new MemoryPersistenceService();
        var store = new TestAccountStore(persistence);
        store.AddAccount(new TestAccount("a@example.org", "hash-a", 1));
        store.AddAccount(new TestAccount("b@example.org", "hash-b", 2));
        // Selects an account with an existing username but a different StudentId. Afterwards the
        // selection reads back StudentId 3 while the list still holds 2 accounts.
        store.SetSelectedAccount(new TestAccount("b@example.org", "hash-b", 3));

        // A new store over the same device settings sees the same selection (an app restart).
        var restarted = new TestAccountStore(persistence);
        Assert.Equal(3, restarted.GetSelectedAccount().StudentId);
        Assert.Equal(2, restarted.GetAccounts().Count());

        // Removing the selected account moves the selection to the other remaining account.
        restarted.RemoveAccount(restarted.GetSelectedAccount());
        Assert.Equal("a@example.org", restarted.GetSelectedAccount().Username);

        // Force-removing the last account leaves no selection and an empty list.
        restarted.ForceRemoveAccount(restarted.GetSelectedAccount());
        Assert.False(restarted.HasSelectedAccount());
        Assert.Empty(restarted.GetAccounts());
    }
}
