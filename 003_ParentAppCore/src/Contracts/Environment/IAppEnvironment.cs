/*
 * Defines the app-wide session contract: the current school configuration, shopping basket,
 * selected user and school, plus the lifecycle, sign-in, account and student switching, sign-out
 * and app store review calls that change them.
 */
using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Models.Environment;
using ParentApp.Core.DataServices.Base;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core.Contracts.Environment
{
    public interface IAppEnvironment : IAppEnvironmentBase
    {
        ISchoolConfiguration SchoolConfiguration { get; }
        IShoppingBasket ShoppingBasket { get; }
        User SelectedUser { get; }
        School SelectedSchool { get; }
        bool IsValidAccountExists { get; }

        Task InitAsync();
        Task ResumeAsync();
        Task ResetAsync();

        /// <summary>
        /// Sign-in takes two steps: the SignInContext returned here is passed to
        /// CompleteSignInAsync; isPasswordHashed defaults to false.
        /// </summary>
        Task<SignInContext> StartSignInAsync(string email, string password, bool isPasswordHashed = false);
        Task CompleteSignInAsync(SignInContext signInContext);

        Task SwitchAccountAsync(QUALEDORAccount account, int schoolId, int userId, int studentId);
        Task SwitchStudentAsync(int schoolId, int userId, int studentId);

        Task SignOutAsync(QUALEDORAccount account);

        bool ShouldDisplayAppStoreReviewDialog();
        void ProcessAppStoreReviewResult(AppStoreReviewStatus status);
    }
}
