namespace AppFramework.Core.Models.WebServices.Authentication;

/// <summary>
/// What a call to a school server needs: the access token and the linked user the call is made for.
/// </summary>
public class ServiceToken
{
    public ServiceToken(AccessToken accessToken, LinkedUser linkedUser)
    {
        AccessToken = accessToken;
        LinkedUser = linkedUser;
    }

    public AccessToken AccessToken { get; }

    public LinkedUser LinkedUser { get; }

    /// <summary>
    /// Logs the request and response bodies of calls made with this token.
    /// </summary>
    public bool EnableEnhancedLogging { get; set; }
}
