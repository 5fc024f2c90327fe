using AppFramework.Core.Models.Environment;

namespace AppFramework.Core.Contracts.Environment;

/// <summary>
/// Read side of the account store. Covariant, so a store of a derived account type also serves as
/// a store of Account.
/// </summary>
public interface IAccountStoreBase<out TAccount> where TAccount : Account
{
    /// <summary>
    /// Throws when no account is selected (see HasSelectedAccount).
    /// </summary>
    TAccount GetSelectedAccount();

    bool HasSelectedAccount();

    IEnumerable<TAccount> GetAccounts();
}
