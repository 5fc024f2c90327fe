using Newtonsoft.Json;

namespace ParentApp.Core.Models.Environment;

/// <summary>
/// ./ParentApp.Core/Models/Environment/QUALEDORAccount.cs
/// </summary>
public class QUALEDORAccount : AppFramework.Core.Models.Environment.Account
{
    /// <summary>
    /// Gets the account profile associated with an account.
    /// </summary>
    public AccountProfile AccountProfile { get; }

    /// <summary>
    /// Represents a QUALEDOR account.
    /// </summary>
    [JsonConstructor]
    public QUALEDORAccount(string username, string password, AccountProfile accountProfile) :
        base(username, password, AppFramework.Core.Models.WebServices.Authentication.UserType.Admin)
    {
        this.AccountProfile = accountProfile;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="QUALEDORAccount"/> class based on another account and sets the specified account profile.
    /// </summary>
    /// <param name="account">The account to base the new instance on.</param>
    /// <param name="accountProfile">The account profile to set.</param>
    public QUALEDORAccount(QUALEDORAccount account, AccountProfile accountProfile) :
        this(account.Username, account.Password, accountProfile)
    {

    }

    /// <summary>
    /// Keeps the username but swaps the password, for example after a credential change, while
    /// attaching the given profile.
    /// </summary>
    public QUALEDORAccount(QUALEDORAccount account, string password, AccountProfile accountProfile) :
        this(account.Username, password, accountProfile)
    {

    }
}
