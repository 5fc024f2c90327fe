/*
 * Each change reads the whole account list, edits it in memory and writes the whole list back, all
 * inside one lock. The selection is only a stored username, with an empty string meaning none. A
 * selection counts only while a stored account still has that username.
 */
using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Models.Environment;

namespace AppFramework.Core.Environment;

/// <summary>
/// Keeps the accounts in the persistent object store and the selected account's username in the
/// persistence service. Accounts are told apart by Username.
/// </summary>
public abstract class AccountStoreBase<TAccount> : IMutableAccountStoreBase<TAccount> where TAccount : Account
{
    /// <summary>
    /// These keys are fixed for every subclass, so two stores over the same storage see the same
    /// accounts and the same selection.
    /// </summary>
    private const string AccountsKey = "AppFramework_Accounts";
    private const string SelectedAccountKey = "AppFramework_SelectedAccount";

    /// <summary>
    /// The lock is held per instance. It orders calls on this store only, not on another instance
    /// over the same storage.
    /// </summary>
    private readonly object _lock = new();
    private readonly IPersistenceService _persistenceService;

    protected AccountStoreBase(IPersistenceService persistenceService, IPersistentObjectStore persistentObjectStore)
    {
        _persistenceService = persistenceService;
        PersistentObjectStore = persistentObjectStore;
    }

    protected IPersistentObjectStore PersistentObjectStore { get; }

    public TAccount GetSelectedAccount()
    {
        lock (_lock)
        {
            var username = GetSelectedUsername();
            // For example, if "a" is selected but no stored account is named "a", this throws,
            // while HasSelectedAccount returns false.
            return ReadAccounts().FirstOrDefault(x => x.Username == username)
                ?? throw new InvalidOperationException("No account is selected");
        }
    }

    public bool HasSelectedAccount()
    {
        lock (_lock)
        {
            var username = GetSelectedUsername();
            return username != null && ReadAccounts().Any(x => x.Username == username);
        }
    }

    public IEnumerable<TAccount> GetAccounts()
    {
        lock (_lock)
        {
            return ReadAccounts();
        }
    }

    public void AddAccount(TAccount account)
    {
        lock (_lock)
        {
            var accounts = ReadAccounts();
            // Removing first keeps usernames unique. Re-adding an existing account moves it to the
            // end of the list.
            accounts.RemoveAll(x => x.Username == account.Username);
            accounts.Add(account);
            WriteAccounts(accounts);
        }
    }

    public void UpdateAccount(TAccount account)
    {
        lock (_lock)
        {
            var accounts = ReadAccounts();
            var index = accounts.FindIndex(x => x.Username == account.Username);
            if (index < 0)
            {
                throw new InvalidOperationException($"No stored account has the username {account.Username}");
            }

            accounts[index] = account;
            WriteAccounts(accounts);
        }
    }

    public void RemoveAccount(TAccount account)
    {
        lock (_lock)
        {
            var accounts = ReadAccounts();
            accounts.RemoveAll(x => x.Username == account.Username);
            WriteAccounts(accounts);

            // With accounts [a, b] and a selected, removing a selects b. Removing the only account
            // stores an empty string, which means none.
            if (GetSelectedUsername() == account.Username)
            {
                SetSelectedUsername(accounts.FirstOrDefault()?.Username);
            }
        }
    }

    public void ForceRemoveAccount(TAccount account)
    {
        lock (_lock)
        {
            var accounts = ReadAccounts();
            accounts.RemoveAll(x => x.Username == account.Username);
            WriteAccounts(accounts);

            if (GetSelectedUsername() == account.Username)
            {
                SetSelectedUsername(null);
            }
        }
    }

    public void SetSelectedAccount(TAccount account)
    {
        lock (_lock)
        {
            var accounts = ReadAccounts();
            var index = accounts.FindIndex(x => x.Username == account.Username);
            if (index < 0)
            {
                // A new account goes at the end, and a known one is replaced in place without
                // moving.
                accounts.Add(account);
            }
            else
            {
                accounts[index] = account;
            }

            WriteAccounts(accounts);
            SetSelectedUsername(account.Username);
        }
    }

    private List<TAccount> ReadAccounts()
    {
        // A missing key reads as an empty list, so the first write needs no setup.
        return PersistentObjectStore.HasObject<List<TAccount>>(AccountsKey)
            ? PersistentObjectStore.GetObject<List<TAccount>>(AccountsKey)
            : new List<TAccount>();
    }

    private void WriteAccounts(List<TAccount> accounts)
    {
        PersistentObjectStore.InsertObject(AccountsKey, accounts);
    }

    private string? GetSelectedUsername()
    {
        // SetSelectedUsername writes an empty string for none, so a missing key and an empty value
        // both come back as null.
        var username = _persistenceService.Get<string>(SelectedAccountKey, null);
        return string.IsNullOrEmpty(username) ? null : username;
    }

    private void SetSelectedUsername(string? username)
    {
        _persistenceService.Set(SelectedAccountKey, username ?? string.Empty);
    }
}
