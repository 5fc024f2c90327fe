namespace AppFramework.Core.Models.WebServices.Authentication;

/// <summary>
/// A school server's sign-in: the bearer token, when it expires, the server it is for and the users
/// it gives access to.
/// </summary>
public class AccessToken
{
    public string Token { get; set; }

    public DateTimeOffset ExpiresAt { get; set; }

    /// <summary>
    /// The base address of the school server that issued the token; routes are joined to it.
    /// </summary>
    public string BaseUrl { get; set; }

    public IEnumerable<LinkedUser>? LinkedUsers { get; set; }

    [Newtonsoft.Json.JsonIgnore]
    public bool IsExpired => DateTimeOffset.UtcNow >= ExpiresAt;
}
