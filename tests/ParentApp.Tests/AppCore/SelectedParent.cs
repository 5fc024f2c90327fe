/*
 * Supplies a fixed IAppEnvironment for tests: the user, school and basket are built once per
 * instance, and the school configuration comes from the constructor. Every lifecycle, sign-in,
 * account-switching and review member throws NotSupportedException. Any test whose code reaches
 * those paths therefore fails loudly instead of getting a default value.
 */
using AppFramework.Core.Models.Environment;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Administration.School;
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Tests.AppCore;

/// <summary>
/// What a signed-in parent's environment holds once sign-in has run: user 10 of school 1 with
/// student 100 selected, the school, the school's settings and the basket. Sign-in itself is not
/// part of these tests.
/// </summary>
public class SelectedParent(ISchoolConfiguration schoolConfiguration) : IAppEnvironment
{
    /// <summary>
    /// The second Student argument, 10, is the same number as the user's UserID. The student's
    /// SchoolID is the string "1" while the user's SchoolId is the integer 1, so both refer to the
    /// school below.
    /// </summary>
    public User SelectedUser { get; } = new(
        new QUALEDORUserDTO { UserID = 10, SchoolId = 1, FirstName = "Pat", LastName = "Parent" },
        new Student(new QUALEDORStudentDTO { StudentId = 100, SchoolID = "1", PreferredFullName = "Anna" }, 10));
    public School SelectedSchool { get; } = new(new SchoolDTO { ID = 1, SchoolName = "Hill School" });
    /// <summary>
    /// Each instance gets its own basket, so items added in one test never show up in another that
    /// builds its own SelectedParent.
    /// </summary>
    public IShoppingBasket ShoppingBasket { get; } = new ShoppingBasket();
    /// <summary>
    /// Taken from the constructor so each test chooses which school settings the code under test
    /// reads.
    /// </summary>
    public ISchoolConfiguration SchoolConfiguration { get; } = schoolConfiguration;
    public bool IsValidAccountExists => throw new NotSupportedException();
    public Task InitAsync() => throw new NotSupportedException();
    public Task ResumeAsync() => throw new NotSupportedException();
    public Task ResetAsync() => throw new NotSupportedException();
    public Task<SignInContext> StartSignInAsync(string email, string password, bool isPasswordHashed = false) => throw new NotSupportedException();
    public Task CompleteSignInAsync(SignInContext signInContext) => throw new NotSupportedException();
    public Task SwitchAccountAsync(QUALEDORAccount account, int schoolId, int userId, int studentId) => throw new NotSupportedException();
    public Task SwitchStudentAsync(int schoolId, int userId, int studentId) => throw new NotSupportedException();
    public Task SignOutAsync(QUALEDORAccount account) => throw new NotSupportedException();
    public bool ShouldDisplayAppStoreReviewDialog() => throw new NotSupportedException();
    public void ProcessAppStoreReviewResult(AppStoreReviewStatus status) => throw new NotSupportedException();
}
