namespace ParentApp.Core.Models.Environment;

/// <summary>
/// Represents a profile associated with an account, containing school, user, and student information.
/// </summary>
public class AccountProfile
{
    /// <summary>
    /// Gets the school ID associated with an account.
    /// </summary>
    public int SchoolId { get; }

    /// <summary>
    /// Gets the ID of the user associated with an account.
    /// </summary>
    public int UserId { get; }

    /// <summary>
    /// Gets the student ID associated with an account.
    /// </summary>
    public int StudentId { get; }

    /// <summary>
    /// Represents a profile associated with an account, containing school, user, and student information.
    /// </summary>
    /// <param name="schoolId">The school ID.</param>
    /// <param name="userId">The user ID.</param>
    /// <param name="studentId">The student ID.</param>
    public AccountProfile(int schoolId, int userId, int studentId)
    {
        // All three ids are fixed at construction; switching to another school or student needs a
        // new profile.
        SchoolId = schoolId;
        UserId = userId;
        StudentId = studentId;
    }
}
