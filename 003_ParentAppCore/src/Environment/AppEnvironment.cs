/*
 * Keeps the app's session state (the selected account, user, student and school) and moves it
 * through startup, resume, sign-in, account and student switching, sign-out and full reset. Each
 * of these flows first writes the chosen account to the account store. SetupEnvironmentAsync then
 * reads that account back to rebuild SelectedUser, the school configuration and SelectedSchool,
 * and it starts device registration without awaiting it. Startup signs in again with the stored
 * credentials and, if that fails, tries the other stored accounts before it gives up. A persisted
 * activity counter, raised on init and on resume, feeds the decision whether to show the store
 * review dialog.
 */
using AppFramework.Core.Constants;
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Extensions;
using AppFramework.Core.Models.Environment;
using AppFramework.Core.Models.WebServices.Authentication;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.ComponentModel;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.DataServices.Administration.School;
using ParentApp.Core.Contracts.DataServices.Environment;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Framework.Device;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using Serilog;

namespace ParentApp.Core.Environment;

public class AppEnvironment : ObservableObject, IAppEnvironment
{
    /// <summary>
    /// Persistence keys for the review prompt: a count of launches and resumes, the last answer
    /// stored as an int, and the day a NotNow answer was given.
    /// </summary>
    private static readonly string AppReviewUserActivityCountKey = "AppReviewUserActivityCount";
    private static readonly string AppReviewStatusKey = "AppReviewStatus";
    private static readonly string AppReviewStatusInstantKey = "AppReviewStatusInstant";

    private readonly IAccountStore _accountStore;
    private readonly IPersistenceService _persistenceService;
    private readonly IDeviceDataServices _deviceDataServices;
    private readonly ISchoolDataServices _schoolDataServices;
    private readonly IUserDataService _userDataService;
    private readonly IAccessTokenProvider _accessTokenProvider;

    private User? selectedUser;
    private School? selectedSchool;

    public AppEnvironment(IAccountStore accountStore, IPersistenceService persistenceService, IDeviceDataServices deviceDataServices, ISchoolDataServices schoolDataServices, IShoppingBasket shoppingBasket, ISchoolConfiguration schoolConfiguration, IUserDataService userDataService, IAccessTokenProvider accessTokenProvider)
    {
        SchoolConfiguration = schoolConfiguration;
        ShoppingBasket = shoppingBasket;
        _accountStore = accountStore;
        _persistenceService = persistenceService;
        _deviceDataServices = deviceDataServices;
        _schoolDataServices = schoolDataServices;
        _userDataService = userDataService;
        _accessTokenProvider = accessTokenProvider;
    }

    private ILogger Logger => Log.Logger.ForContext<AppEnvironment>();

    public ISchoolConfiguration SchoolConfiguration { get; }

    public IShoppingBasket ShoppingBasket { get; }

    public User? SelectedUser
    {
        get => selectedUser;
        private set
        {
            // Equal values, as judged by Equals, are skipped so that no PropertyChanged event
            // fires when setup assigns the same user again.
            if (Equals(selectedUser, value))
            {
                return;
            }

            selectedUser = value;
            OnPropertyChanged(nameof(SelectedUser));
        }
    }

    public School? SelectedSchool
    {
        get => selectedSchool;
        private set
        {
            if (Equals(selectedSchool, value))
            {
                return;
            }

            selectedSchool = value;
            OnPropertyChanged(nameof(SelectedSchool));
        }
    }

    public bool IsValidAccountExists => _accountStore.HasSelectedAccount();

    /// <summary>
    /// Restores a session from stored credentials. With no selected account it completes and
    /// SelectedUser stays null. The activity count goes up only after a successful start. The
    /// finally block logs the outcome whether or not an exception is rethrown.
    /// </summary>
    public async Task InitAsync()
    {
        var isSuccess = false;
        try
        {
            await StartEnvironmentAsync();
            AssertSelectedUser();
            isSuccess = true;
            IncrementUserActivityCount();
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "App Init failed");
            throw;
        }
        finally
        {
            Logger.AppEvent(AppEvent.AppInit).ForContext("Success", isSuccess).Information("App Init");
        }
    }

    /// <summary>
    /// Resuming counts as one more user activity toward the review threshold, and nothing else is
    /// refreshed.
    /// </summary>
    public Task ResumeAsync()
    {
        IncrementUserActivityCount();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Deregisters the device for every stored account before wiping persisted data, because
    /// deregistration still needs those accounts. A per-user deregistration failure is only logged,
    /// but a failure while listing an account's users ends the reset before Clear runs.
    /// </summary>
    public async Task ResetAsync()
    {
        var isSuccess = false;
        try
        {
            var currentAccounts = _accountStore.GetAccounts();
            foreach (var account in currentAccounts)
            {
                await DeregisterUserDeviceAsync(account);
            }

            await Task.Delay(100);

            _persistenceService.Clear();
            isSuccess = true;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "ResetAsync failed");
            throw;
        }
        finally
        {
            Logger.AppEvent(BRANELORAppEvent.ResetApp).ForContext("Success", isSuccess).Information("App reset");
        }
    }

    /// <summary>
    /// Authenticates once, then queries each returned access token in turn and keeps the first
    /// non-empty user list. A token whose lookup fails is logged and skipped. For example, with
    /// three tokens where the first throws and the second returns two users, the context holds
    /// those two users and the flag is true, and the third token is never queried.
    /// </summary>
    public async Task<SignInContext> StartSignInAsync(string email, string password, bool isPasswordHashed = false)
    {
        // Callers pass isPasswordHashed true when they reuse a password taken from a stored
        // account.
        var branelorPassword = new BRANELORPassword(password, isPasswordHashed);
        var accessTokens = (await _accessTokenProvider.GetAccessTokensAsync(email, branelorPassword)).ToList();
        if (accessTokens.Count == 0)
        {
            throw new Exception();
        }

        var availableUsers = new List<QUALEDORUserDTO>();
        foreach (var accessToken in accessTokens)
        {
            try
            {
                var users = await _userDataService.GetAccountUsersAsync(accessToken);
                if (!users.Any())
                {
                    continue;
                }

                availableUsers.AddRange(users);
                break;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Get user details via access token failed");
            }
        }

        // The last argument is true only for more than one user. If every token fails or returns
        // no users, the context still comes back, holding an empty list.
        var context = new SignInContext(email, branelorPassword, availableUsers, availableUsers.Count() > 1);
        return context;
    }

    /// <summary>
    /// Turns the user picked from a SignInContext into a stored, selected account bound to that
    /// user's first student and its school. It then sets up the environment without fetching the
    /// user again. A user with no students makes First throw, and that exception is logged and
    /// rethrown.
    /// </summary>
    public async Task CompleteSignInAsync(SignInContext context)
    {
        var isSuccess = false;
        try
        {
            var student = context.SelectedUser.Students.First();
            var profile = new AccountProfile(Convert.ToInt32(student.SchoolID), context.SelectedUser.UserID, student.StudentId);
            var account = new QUALEDORAccount(context.Email, context.Password.Value, profile);

            _accountStore.AddAccount(account);
            _accountStore.SetSelectedAccount(account);

            ShoppingBasket.EmptyBasket();

            // SelectedUser must be set here because SetupEnvironmentAsync(false) reads it instead
            // of loading it.
            SelectedUser = new User(context.SelectedUser, new Student(student, context.SelectedUser.UserID));
            await SetupEnvironmentAsync(false);
            isSuccess = true;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "CompleteSignInAsync failed");
            throw;
        }
        finally
        {
            // AssertSelectedUser only logs and catches its own errors, so it can run in finally
            // after a failure without hiding the original exception.
            AssertSelectedUser();
            Logger.AppEvent(BRANELORAppEvent.SignIn).ForContext("SignInContext", context?.Email).ForContext("Success", isSuccess).Information("User did Sign In");
        }
    }

    /// <summary>
    /// Selects another stored account with an explicit school, user and student. The basket is
    /// emptied unconditionally because the account itself changes.
    /// </summary>
    public async Task SwitchAccountAsync(QUALEDORAccount account, int schoolId, int userId, int studentId)
    {
        var isSuccess = false;
        try
        {
            var profile = new AccountProfile(schoolId, userId, studentId);
            var selectedAccount = new QUALEDORAccount(account, profile);
            _accountStore.SetSelectedAccount(selectedAccount);

            ShoppingBasket.EmptyBasket();

            // Passing true makes setup reload the user list and pick the user and student that
            // match the new profile. It throws if none match.
            await SetupEnvironmentAsync(true);
            isSuccess = true;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "SwitchAccountAsync failed");
            throw;
        }
        finally
        {
            AssertSelectedUser();
            Logger.AppEvent(BRANELORAppEvent.SwitchAccount).ForContext("TargetAccount", account?.Username).ForContext("Success", isSuccess).Information("Switched account with {Email} to School: {SchoolId} User: {UserId} Student: {StudentId}", account.Username, schoolId, userId, studentId);
        }
    }

    /// <summary>
    /// Changes the child within the selected account. The basket is kept only when school and user
    /// stay the same. For example, school 5 user 9 student 1 switching to school 5 user 9 student 2
    /// keeps it. Failures here are logged and rethrown.
    /// </summary>
    public async Task SwitchStudentAsync(int schoolId, int userId, int studentId)
    {
        var isSuccess = false;
        try
        {
            var account = _accountStore.GetSelectedAccount();
            var shouldEmptyShippingBasket = account.AccountProfile.SchoolId != schoolId || account.AccountProfile.UserId != userId;

            var profile = new AccountProfile(schoolId, userId, studentId);
            var selectedAccount = new QUALEDORAccount(account, profile);
            // The new profile is written to the store before setup, because setup reads the
            // selected account from the store.
            _accountStore.UpdateAccount(selectedAccount);

            if (shouldEmptyShippingBasket)
            {
                ShoppingBasket.EmptyBasket();
            }

            await SetupEnvironmentAsync(true);
            isSuccess = true;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "SwitchStudentAsync failed");
            throw;
        }
        finally
        {
            AssertSelectedUser();
            Logger.AppEvent(BRANELORAppEvent.SwitchStudent).ForContext("Success", isSuccess).Information("Switched student to School: {SchoolId} User: {UserId} Student: {StudentId}", schoolId, userId, studentId);
        }
    }

    /// <summary>
    /// Deregisters this device for the account's users, removes the account, and empties the basket
    /// only once no stored accounts remain. SelectedUser and SelectedSchool are not changed here.
    /// AssertSelectedUser then logs any mismatch with whatever account the store now selects.
    /// </summary>
    public async Task SignOutAsync(QUALEDORAccount account)
    {
        var isSuccess = false;
        try
        {
            await DeregisterUserDeviceAsync(account);

            _accountStore.RemoveAccount(account);
            if (!_accountStore.GetAccounts().Any())
            {
                ShoppingBasket.EmptyBasket();
            }

            isSuccess = true;
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "SignOutAsync failed");
            throw;
        }
        finally
        {
            AssertSelectedUser();
            Logger.AppEvent(BRANELORAppEvent.SignOut).ForContext("Success", isSuccess).Information("Signed out from {Email}", account.Username);
        }
    }

    /// <summary>
    /// Decides from persisted values whether the review dialog should appear. Any exception yields
    /// false.
    /// </summary>
    public bool ShouldDisplayAppStoreReviewDialog()
    {
        try
        {
            var const_ToleranceLimit = 3;
            // A missing status defaults to 1 and is cast to the enum below. A stored -1 returns
            // false before the count is even read.
            var statusRaw = _persistenceService.Get(AppReviewStatusKey, 1);
            if (statusRaw == -1)
            {
                return false;
            }

            var countRaw = _persistenceService.Get(AppReviewUserActivityCountKey, 0);
            var status = (AppStoreReviewStatus)statusRaw;
            switch (status)
            {
                case AppStoreReviewStatus.Cancelled:
                    return false;
                case AppStoreReviewStatus.NotNow:
                    var currentDate = DateTime.Now.Date;
                    var previousDate = _persistenceService.Get(AppReviewStatusInstantKey, DateTime.MinValue);
                    // The dialog shows again only after the 14-day wait and with more than 3
                    // activities. For example, NotNow recorded on day D with a count of 4 returns
                    // false on D+14 and true on D+15, because the comparison is strict.
                    return previousDate.AddDays(14) < currentDate && countRaw > const_ToleranceLimit;
                case AppStoreReviewStatus.NotProcessed:
                    // A count of 4 or more shows the dialog, and a count of 3 does not.
                    return countRaw > const_ToleranceLimit;
                default:
                    return false;
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "ShouldDisplayAppStoreReviewDialog failed");
            return false;
        }
    }

    /// <summary>
    /// Stores the answer as an int. Only NotNow also records today's date, which starts the 14-day
    /// wait read above. Failures are logged and swallowed.
    /// </summary>
    public void ProcessAppStoreReviewResult(AppStoreReviewStatus status)
    {
        try
        {
            _persistenceService.Set(AppReviewStatusKey, (int)status);
            if (status == AppStoreReviewStatus.NotNow)
            {
                _persistenceService.Set(AppReviewStatusInstantKey, DateTime.Now.Date);
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "ProcessAppStoreReviewResult failed");
        }
    }

    /// <summary>
    /// Registers the device for each user of the selected account, and only when a device token is
    /// saved in platform preferences. A failure for one user is logged and the loop continues. A
    /// failure while listing users reaches the fire-and-forget handler in setup.
    /// </summary>
    private async Task RegisterUserDeviceAsync()
    {
        if (!Preferences.Default.ContainsKey("DeviceToken"))
        {
            return;
        }

        var selectedAccount = _accountStore.GetSelectedAccount();
        var users = await _userDataService.GetAccountUsersAsync(selectedAccount, invalidateTokenCache: false);
        foreach (var user in users)
        {
            try
            {
                var deviceToken = Preferences.Default.Get("DeviceToken", string.Empty);
                var request = new RegisterDeviceRequest
                {
                    UniqueDeviceID = DeviceInfo.Current.Model,
                    DeviceToken = deviceToken,
                    AppVersion = AppInfo.Current.VersionString,
                    DeviceType = DeviceInfo.Current.Platform.ToString(),
                    DeviceVersion = DeviceInfo.Current.VersionString,
                    UserID = user.UserID
                };

                await _deviceDataServices.RegisterDeviceAsync(request, selectedAccount);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RegisterUserDeviceAsync failed");
            }
        }
    }

    /// <summary>
    /// Counts activity only while an account is selected, so launches before sign-in do not move
    /// toward the review threshold. Errors are logged and ignored.
    /// </summary>
    private void IncrementUserActivityCount()
    {
        try
        {
            if (_accountStore.HasSelectedAccount())
            {
                var const_ValueUnit = 1;
                var currentActivityCount = _persistenceService.Get(AppReviewUserActivityCountKey, 0);
                var newActivityCount = currentActivityCount + const_ValueUnit;
                _persistenceService.Set(AppReviewUserActivityCountKey, newActivityCount);
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "IncrementUserActivityCount failed");
        }
    }

    /// <summary>
    /// Does nothing when no account is selected. Otherwise it validates or replaces the stored
    /// selection and then sets up for the resulting user.
    /// </summary>
    private async Task StartEnvironmentAsync()
    {
        if (!_accountStore.HasSelectedAccount())
        {
            return;
        }

        await TrySelectValidUserAsync();

        if (SelectedUser == null)
        {
            return;
        }

        await SetupEnvironmentAsync(false);
    }

    /// <summary>
    /// Signs in again with the stored, already hashed password and reselects the user matching the
    /// stored school and user. If the stored student is no longer listed, the user's first student
    /// is written back to the account. Any exception during this attempt force-removes the account.
    /// </summary>
    private async Task TrySelectValidUserAsync()
    {
        var selectedAccount = _accountStore.GetSelectedAccount();

        SignInContext? context;
        try
        {
            context = await StartSignInAsync(selectedAccount.Username, selectedAccount.Password, true);
            var user = context.AvailableContacts.FirstOrDefault(x => x.SchoolId == selectedAccount.AccountProfile.SchoolId && x.UserID == selectedAccount.AccountProfile.UserId);

            if (user != null)
            {
                var student = user.Students.FirstOrDefault(x => x.StudentId == selectedAccount.AccountProfile.StudentId);
                if (student == null)
                {
                    var innStudent = user.Students.First();
                    var profile = new AccountProfile(user.SchoolId, user.UserID, innStudent.StudentId);
                    var account = new QUALEDORAccount(selectedAccount, profile);
                    _accountStore.UpdateAccount(account);

                    SelectedUser = new User(user, new Student(innStudent, user.UserID));
                }
                else
                {
                    SelectedUser = new User(user, new Student(student, user.UserID));
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Selected Account will be removed!");
            _accountStore.ForceRemoveAccount(selectedAccount);
        }

        // Fallback: every stored account is tried, and each one that signs in with users becomes
        // selected with its first user and student. The loop does not stop at the first success,
        // so a later working account replaces an earlier one.
        if (SelectedUser == null)
        {
            var accounts = _accountStore.GetAccounts().ToList();
            foreach (var otherAccount in accounts)
            {
                try
                {
                    context = await StartSignInAsync(otherAccount.Username, otherAccount.Password, true);
                    if (context.AvailableContacts.Any())
                    {
                        var availableUser = context.AvailableContacts.First();
                        var availableStudent = availableUser.Students.First();

                        var profile = new AccountProfile(availableUser.SchoolId, availableUser.UserID, availableStudent.StudentId);
                        var account = new QUALEDORAccount(otherAccount, profile);
                        _accountStore.SetSelectedAccount(account);

                        SelectedUser = new User(availableUser, new Student(availableStudent, availableUser.UserID));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Account will be removed!");
                    _accountStore.ForceRemoveAccount(otherAccount);
                }
            }
        }

        // With no usable account left, startup fails, and InitAsync logs and rethrows the
        // exception.
        if (SelectedUser == null)
        {
            throw new Exception("No valid user found");
        }

        // Compares against the account read at the start. For example, stored school 5 user 9
        // replaced by school 5 user 12 empties the basket, while a change of student alone keeps
        // it.
        if (selectedAccount.AccountProfile.SchoolId != SelectedUser.UserDTO.SchoolId || selectedAccount.AccountProfile.UserId != SelectedUser.UserDTO.UserID)
        {
            ShoppingBasket.EmptyBasket();
        }
    }

    /// <summary>
    /// With true, reloads users and requires an exact school, user and student match. With false,
    /// it relies on the SelectedUser that is already set. The order is fixed: the school
    /// configuration receives the account and user, then the school details are fetched, then
    /// registration starts.
    /// </summary>
    private async Task SetupEnvironmentAsync(bool shouldUpdateSelectedUser)
    {
        try
        {
            var selectedAccount = _accountStore.GetSelectedAccount();

            if (shouldUpdateSelectedUser)
            {
                var user = (await _userDataService.GetAccountUsersAsync(selectedAccount, false))
                    .First(x => x.SchoolId == selectedAccount.AccountProfile.SchoolId && x.UserID == selectedAccount.AccountProfile.UserId);
                var student = user.Students.First(x => x.StudentId == selectedAccount.AccountProfile.StudentId);

                SelectedUser = new User(user, new Student(student, user.UserID));
            }

            await SchoolConfiguration.InitAsync(selectedAccount, SelectedUser);

            var school = new School(await _schoolDataServices.GetSchoolDetailsAsync());
            // The id comes from the account profile, so SelectedSchool carries the selected school
            // id whatever the details call returned.
            school.SchoolDTO.ID = selectedAccount.AccountProfile.SchoolId;
            SelectedSchool = school;

            // Registration is not awaited, and its errors go to the logger instead of failing
            // setup.
            SafeFireAndForgetExtensions.SafeFireAndForget(RegisterUserDeviceAsync(), ex => { Logger.Error(ex, ex.Message); });
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "SetupEnvironmentAsync failed");
            throw;
        }
    }

    /// <summary>
    /// A failure while listing users reaches the caller. A failure for one user is logged, and the
    /// next user is still tried.
    /// </summary>
    private async Task DeregisterUserDeviceAsync(QUALEDORAccount account)
    {
        var users = await _userDataService.GetAccountUsersAsync(account, false);
        foreach (var user in users)
        {
            try
            {
                var request = new DeregisterDeviceRequest
                {
                    UniqueDeviceID = DeviceInfo.Current.Model,
                    UserID = user.UserID
                };

                await _deviceDataServices.DeregisterDeviceAsync(request, account);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "DeregisterUserDeviceAsync failed");
            }
        }
    }

    /// <summary>
    /// Diagnostic only: logs a warning when SelectedUser disagrees with the stored profile on
    /// school, user or student, and never throws.
    /// </summary>
    private void AssertSelectedUser()
    {
        try
        {
            if (!_accountStore.HasSelectedAccount())
            {
                return;
            }

            if (SelectedUser == null)
            {
                Logger.Warning("Selected user is NULL while accountStore has selected account");
                return;
            }

            var account = _accountStore.GetSelectedAccount();
            if (SelectedUser.UserDTO.SchoolId != account.AccountProfile.SchoolId || SelectedUser.UserDTO.UserID != account.AccountProfile.UserId || SelectedUser.SelectedStudent.StudentDTO.StudentId != account.AccountProfile.StudentId)
            {
                Logger.ForContext("SelectedUser", SelectedUser, true).Warning("Selected user is not valid");
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "AssertSelectedUser failed");
        }
    }
}
