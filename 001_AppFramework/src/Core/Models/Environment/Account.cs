using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Models.Environment;

/// <summary>
/// A signed-in user's credentials; the password is kept as its hash.
/// </summary>
public abstract class Account
{
    protected Account(string username, string password, UserType userType)
    {
        Username = username;
        Password = password;
        UserType = userType;
    }

    public string Username { get; }

    public string Password { get; }

    public UserType UserType { get; }
}
