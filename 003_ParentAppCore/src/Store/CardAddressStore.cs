/*
 * Keeps a separate list of saved card addresses for each school and user pair in the persistent
 * object store, keyed by the account currently selected. Each operation builds the key, loads the
 * whole list if one is stored or starts from an empty list, changes it in memory and writes the
 * whole list back under the same key. Because the key is read again on each call, changing the
 * selected account changes which list every method sees.
 */
using AppFramework.Core.Contracts.Persistence;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Store;
using ParentApp.Core.Models.Store;

namespace ParentApp.Core.Store;

public class CardAddressStore : ICardAddressStore
{
    // Services
    private readonly IAccountStore _accountStore;
    private readonly IPersistentObjectStore _persistentObjectStore;

    // Constructors
    public CardAddressStore(IAccountStore accountStore, IPersistentObjectStore persistentObjectStore)
    {
        _accountStore = accountStore;
        _persistentObjectStore = persistentObjectStore;
    }

    // Methods
    public async Task<List<SavedCardAddress>> GetSavedCardAddressesAsync()
    {
        // When nothing has been saved yet for the selected account, the caller gets an empty list
        // rather than null.
        if (_persistentObjectStore.HasObject<ICollection<SavedCardAddress>>(await PersistentStoreKey()))
        {
            return _persistentObjectStore.GetObject<List<SavedCardAddress>>(await PersistentStoreKey());
        }

        return new List<SavedCardAddress>();
    }

    public async Task AddSavedCardAddressAsync(SavedCardAddress savedCardAddress)
    {
        List<SavedCardAddress> savedCardAddresses = new();

        if (_persistentObjectStore.HasObject<ICollection<SavedCardAddress>>(await PersistentStoreKey()))
        {
            savedCardAddresses = _persistentObjectStore.GetObject<List<SavedCardAddress>>(await PersistentStoreKey());
        }

        savedCardAddresses.Add(savedCardAddress);

        // The new Id is set before InsertObject and on the same object the list holds, so the
        // stored entry carries it; any Id the caller had set is replaced.
        savedCardAddress.Id = Guid.NewGuid();

        _persistentObjectStore.InsertObject(await PersistentStoreKey(), savedCardAddresses);
    }

    public async Task UpdateSavedCardAddressAsync(SavedCardAddress savedCardAddress)
    {
        List<SavedCardAddress> savedCardAddresses = new();

        if (_persistentObjectStore.HasObject<ICollection<SavedCardAddress>>(await PersistentStoreKey()))
        {
            savedCardAddresses = _persistentObjectStore.GetObject<List<SavedCardAddress>>(await PersistentStoreKey());
        }

        // Matching is by Id only; an unknown Id, or any Id while the list is empty, throws
        // KeyNotFoundException before anything is written.
        var matchingAddress = savedCardAddresses.FirstOrDefault(a => a.Id == savedCardAddress.Id);
        if (matchingAddress == null)
        {
            throw new KeyNotFoundException();
        }

        // Only these four fields are copied onto the stored entry; other fields on the argument
        // are ignored.
        matchingAddress.Address = savedCardAddress.Address;
        matchingAddress.City = savedCardAddress.City;
        matchingAddress.PostCode = savedCardAddress.PostCode;
        matchingAddress.IsSelected = savedCardAddress.IsSelected;

        _persistentObjectStore.InsertObject(await PersistentStoreKey(), savedCardAddresses);
    }

    public async Task DeleteSavedCardAddressAsync(SavedCardAddress savedCardAddress)
    {
        List<SavedCardAddress> savedCardAddresses = new();

        if (_persistentObjectStore.HasObject<ICollection<SavedCardAddress>>(await PersistentStoreKey()))
        {
            savedCardAddresses = _persistentObjectStore.GetObject<List<SavedCardAddress>>(await PersistentStoreKey());
        }

        var matchingAddress = savedCardAddresses.FirstOrDefault(a => a.Id == savedCardAddress.Id);
        if (matchingAddress == null)
        {
            throw new KeyNotFoundException();
        }

        // The entry found by Id is removed, not the argument, so object equality of the argument
        // plays no part.
        savedCardAddresses.Remove(matchingAddress);

        _persistentObjectStore.InsertObject(await PersistentStoreKey(), savedCardAddresses);
    }


    // Utilities
    private async Task<string> PersistentStoreKey()
    {
        // Example: school 12 and user 345 give the key SavedCardsCollection_12_345.
        var selectedAccount = _accountStore.GetSelectedAccount();
        return $"SavedCardsCollection_{selectedAccount.AccountProfile.SchoolId}_{selectedAccount.AccountProfile.UserId}";
    }
}
