/*
 * Stores saved card addresses with async get-all, add, update and delete calls.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.Store;

namespace ParentApp.Core.Contracts.Store
{
    public interface ICardAddressStore
    {
        Task<List<SavedCardAddress>> GetSavedCardAddressesAsync();
        Task AddSavedCardAddressAsync(SavedCardAddress savedCardAddress);
        Task UpdateSavedCardAddressAsync(SavedCardAddress savedCardAddress);
        Task DeleteSavedCardAddressAsync(SavedCardAddress savedCardAddress);
    }
}
