/*
 * Checks saved card addresses over in-memory persistence. Addresses are added for the selected
 * account, read back in the order they were added, and then changed and deleted by Id. Updating an
 * address that was already deleted throws KeyNotFoundException. Selecting another account gives an
 * empty list, so each account keeps its own addresses.
 */
using AppFramework.Core.Persistence;
using ParentApp.Core.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Store;
using ParentApp.Core.Store;
using ParentApp.Tests.Core;

namespace ParentApp.Tests.AppCore;

public class CardAddressStoreTests
{
    [Fact]
    public async Task AddressesAreKeptPerAccountAndChangedById()
    {
        var persistence = new MemoryPersistenceService();
        var objectStore = new PersistentObjectStore(persistence);
        var accountStore = new AccountStore(persistence, objectStore);
        var parent = new QUALEDORAccount("parent@example.org", "hash", new AccountProfile(1, 10, 100));
        accountStore.AddAccount(parent);
        accountStore.SetSelectedAccount(parent);
        // The store finds the account through accountStore on each call, which is why selecting
        // "other" later changes what it returns.
        var store = new CardAddressStore(accountStore, objectStore);

        await store.AddSavedCardAddressAsync(new SavedCardAddress { Address = "1 High Street", City = "Leeds", PostCode = "LS1 1AA", IsSelected = true });
        await store.AddSavedCardAddressAsync(new SavedCardAddress { Address = "2 Low Road", City = "York", PostCode = "YO1 2BB" });
        var saved = await store.GetSavedCardAddressesAsync();
        // Indexing by 0 and 1 relies on the list keeping the order of adding: "1 High Street"
        // first, "2 Low Road" second.
        var home = saved[0];
        var work = saved[1];
        work.City = "Hull";
        work.IsSelected = true;
        await store.UpdateSavedCardAddressAsync(work);
        await store.DeleteSavedCardAddressAsync(home);

        var left = Assert.Single(await store.GetSavedCardAddressesAsync());
        // The address left must be work by Id, with its new city and selection, so the update
        // changed the existing entry instead of adding one.
        Assert.Equal(work.Id, left.Id);
        Assert.NotEqual(home.Id, left.Id);
        Assert.Equal("Hull", left.City);
        Assert.True(left.IsSelected);
        // home's Id is no longer in the list after the delete, so updating it cannot find an
        // entry.
        await Assert.ThrowsAsync<KeyNotFoundException>(() => store.UpdateSavedCardAddressAsync(home));

        // Another account of the same phone has its own list.
        var other = new QUALEDORAccount("other@example.org", "hash", new AccountProfile(1, 11, 101));
        accountStore.AddAccount(other);
        accountStore.SetSelectedAccount(other);
        Assert.Empty(await store.GetSavedCardAddressesAsync());
    }
}
