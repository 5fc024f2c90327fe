using AppFramework.Core.Models.WebServices.Authentication;

namespace AppFramework.Core.Models.Environment;

/// <summary>
/// The token and ids that calls to a school server are made with.
/// </summary>
public abstract class WebServiceContextBase
{
    protected WebServiceContextBase(ServiceToken serviceToken, int schoolId, int userId)
    {
        ServiceToken = serviceToken;
        SchoolId = schoolId;
        UserId = userId;
    }

    public ServiceToken ServiceToken { get; }

    public int SchoolId { get; }

    public int UserId { get; }
}
