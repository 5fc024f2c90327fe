namespace AppFramework.Core.Models.WebServices.Authentication;

/// <summary>
/// A user at a school that a sign-in gives access to.
/// </summary>
public class LinkedUser
{
    public LinkedUser(int schoolId, int userId)
    {
        SchoolId = schoolId;
        UserId = userId;
    }

    public int SchoolId { get; }

    public int UserId { get; }
}
