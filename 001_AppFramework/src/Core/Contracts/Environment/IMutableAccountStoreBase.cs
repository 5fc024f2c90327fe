using AppFramework.Core.Models.Environment;

namespace AppFramework.Core.Contracts.Environment;

/// <summary>
/// Accounts are told apart by Username.
/// </summary>
public interface IMutableAccountStoreBase<TAccount> : IAccountStoreBase<TAccount> where TAccount : Account
{
    /// <summary>
    /// Adds the account, or replaces the stored one with the same username.
    /// </summary>
    void AddAccount(TAccount account);

    /// <summary>
    /// Replaces the stored account with the same username.
    /// </summary>
    void UpdateAccount(TAccount account);

    /// <summary>
    /// Removes the account. When it was the selected one, the first remaining account (if any)
    /// becomes selected.
    /// </summary>
    void RemoveAccount(TAccount account);

    /// <summary>
    /// Removes the account. When it was the selected one, no account is selected afterwards.
    /// </summary>
    void ForceRemoveAccount(TAccount account);

    /// <summary>
    /// Stores the account (replacing the one with the same username) and selects it.
    /// </summary>
    void SetSelectedAccount(TAccount account);
}
