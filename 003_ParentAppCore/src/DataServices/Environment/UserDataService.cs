/*
 * Loads and shapes user, student and account data for the app's stored accounts. User lists come
 * from the userList endpoint without photos. A shared filter keeps only users who have a student
 * whose school resolves to a base address, and copies that school's id and name onto the user. The
 * switch-student view groups the selected account's students by school and marks the selected
 * student and the ones needing a profile switch. The switch-account view refreshes every stored
 * account's token and removes accounts that fail or have no users, throwing when the selected
 * account cannot be used. Student photos are read through a ten-minute cache, and a successful
 * password change rewrites the stored account's hashed password.
 */
using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Contracts.WebServices.Authentication;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Authentication;
using ParentApp.Core.Contracts.DataServices.Environment;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.DataServices.Base;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using Serilog;
using AppFramework.Core.Contracts.Environment;

namespace ParentApp.Core.DataServices.Environment;

public class UserDataService : IUserDataService
{
    private readonly IServiceExecutor _serviceExecutor;

    private readonly IDataServiceContextProvider _contextProvider;

    /// <summary>
    /// Holds the stored accounts and the selected one. The switch and password methods read it and
    /// also remove or update accounts in it.
    /// </summary>
    private readonly IAccountStore _accountStore;

    /// <summary>
    /// Used only to cache student photos.
    /// </summary>
    private readonly ICacheObjectStore _cacheObjectStore;

    private readonly IAuthenticationService _authenticationService;
    
    /// <summary>
    /// Used to check that a user's school has a base address; users whose school resolves to an
    /// empty address are dropped.
    /// </summary>
    private readonly IBaseAddressStore _baseAddressStore;

    private readonly ILogger _logger;

    public UserDataService(IServiceExecutor serviceExecutor, IDataServiceContextProvider contextProvider, IAccountStore accountStore, ICacheObjectStore cacheObjectStore, IAuthenticationService authenticationService, IBaseAddressStore baseAddressStore)
    {
        _serviceExecutor = serviceExecutor;
        _contextProvider = contextProvider;
        _accountStore = accountStore;
        _cacheObjectStore = cacheObjectStore;
        _authenticationService = authenticationService;
        _baseAddressStore = baseAddressStore;
        // The logger comes from Serilog's static Log with this class as context rather than being
        // injected.
        _logger = Log.ForContext<UserDataService>();
    }
    
    /// <summary>
    /// Runs one user at a time with sequential awaits. A user with no students is skipped without
    /// logging. The user's first student decides the school: its string SchoolID is parsed into
    /// SchoolId, and SchoolName is copied, on the input objects themselves. For example, a first
    /// student at school "12" sets SchoolId to 12. If that school has no base address, the user is
    /// left out. A parse or lookup failure is logged and only that user is skipped.
    /// </summary>
    private async Task<IEnumerable<QUALEDORUserDTO>> GetValidUsers(IEnumerable<QUALEDORUserDTO> users)
    {
        var validUsers = new List<QUALEDORUserDTO>();
        foreach (var user in users)
        {
            try
            {
                if (user.Students.Any())
                {
                    var student = user.Students.First();
                    user.SchoolId = int.Parse(student.SchoolID);
                    user.SchoolName = student.SchoolName;

                    // Check that the user's school id is accepted by the QUALEDOR environment being used
                    var baseAddress = await _baseAddressStore.GetBaseAddressAsync(user.SchoolId);
                    if (string.IsNullOrEmpty(baseAddress))
                    {
                        continue;
                    }

                    validUsers.Add(user);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "GetValidUsers failed");
            }
        }

        return validUsers;
    }

    /// <summary>
    /// The invalidateTokenCache flag is passed through to the context provider. Any failure,
    /// including one from the filter's caller side, is logged and rethrown.
    /// </summary>
    public async Task<IEnumerable<QUALEDORUserDTO>> GetAccountUsersAsync(QUALEDORAccount? account = null, bool invalidateTokenCache = false)
    {
        try
        {
            var context = await _contextProvider.GetContextAsync(account, invalidateTokenCache: invalidateTokenCache);
            var users = await _serviceExecutor.GetAsync<IEnumerable<QUALEDORUserDTO>>("api/v1/qualedor/user/userList?includeStudentPhotosData=false", context.ServiceToken);
            return await GetValidUsers(users);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "GetAccountUsersAsync failed");
            throw;
        }
    }

    /// <summary>
    /// Builds the service token from the access token's first linked user instead of the context
    /// provider. An empty LinkedUsers list makes First throw, which is logged and rethrown. After
    /// filtering, each student's photo is fetched with a token built from that student's school and
    /// the user's id. A failed photo fetch, or a null photo result, is logged and that student
    /// keeps no photo.
    /// </summary>
    public async Task<IEnumerable<QUALEDORUserDTO>> GetAccountUsersAsync(AccessToken accessToken)
    {
        try
        {
            var linkedUser = accessToken.LinkedUsers.First();
            var serviceToken = new ServiceToken(accessToken, new LinkedUser(linkedUser.SchoolId, linkedUser.UserId));
            var users = await _serviceExecutor.GetAsync<IEnumerable<QUALEDORUserDTO>>("api/v1/qualedor/user/userList?includeStudentPhotosData=false", serviceToken);
            var validUsers = await GetValidUsers(users);
            foreach (var user in validUsers)
            {
                foreach (var student in user.Students)
                {
                    try
                    {
                        var studentPhoto = await GetStudentPhotoAsync(accessToken, int.Parse(student.SchoolID), user.UserID, student.StudentId);
                        student.StudentPhoto = studentPhoto.StudentPhoto;
                    }
                    catch (Exception photoEx)
                    {
                        _logger.Error(photoEx, "Error while getting student photo");
                    }
                }
            }
            return validUsers;
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "GetAccountUsersAsync failed");
            throw;
        }
    }

    public async Task<SwitchStudentContext> GetSwitchStudentContextAsync(bool isUsePreferredName)
    {
        try
        {
            // Invalidate the selected account cache so we can get the latest users list in order
            // to avoid failures if one or more users were removed from profile
            List<QUALEDORUserDTO> userDetailsCollection = null;
            var selectedAccount = _accountStore.GetSelectedAccount();
            // Passing true forces a fresh token and user list for the selected account.
            userDetailsCollection = (await GetAccountUsersAsync(selectedAccount, true)).ToList();

            // This is null when the selected profile's user was dropped by the filter or is no
            // longer returned.
            var selectedUserDetails = userDetailsCollection.FirstOrDefault(u => u.UserID == selectedAccount.AccountProfile.UserId);

            // Grouping the students for view
            var groupedStudentsDict = new Dictionary<string, GroupedStudentCollection>();
            // Students are grouped by their SchoolID string. A student listed under several users
            // in the same school becomes one entry with one contact per user. For example, student
            // 5 under users A and B at school "3" gives one entry with two contacts.
            foreach (var userDetails in userDetailsCollection)
            {
                foreach (var studentDetails in userDetails.Students)
                {
                    if (!groupedStudentsDict.Keys.Contains(studentDetails.SchoolID))
                    {
                        groupedStudentsDict[studentDetails.SchoolID] = new GroupedStudentCollection(studentDetails.SchoolID, studentDetails.SchoolName);
                    }

                    var groupedStudentsCollection = groupedStudentsDict[studentDetails.SchoolID];
                    // A student counts as selected only when student, user and school all match
                    // the selected profile; a later user of the same student does not clear it.
                    var isSelectedStudent = studentDetails.StudentId == selectedAccount.AccountProfile.StudentId && userDetails.UserID == selectedAccount.AccountProfile.UserId && studentDetails.SchoolID == selectedAccount.AccountProfile.SchoolId.ToString();
                    // Finds a student already grouped under this school so that a second user of
                    // that student adds a contact instead of a duplicate entry.
                    var groupedStudent = groupedStudentsCollection.FirstOrDefault(s => s.StudentId == studentDetails.StudentId);
                    if (groupedStudent == null)
                    {
                        var studentName = "";
                        // The display name is chosen once, from the first user that lists the
                        // student.
                        if (isUsePreferredName)
                        {
                            studentName = studentDetails.PreferredFullName;
                        }
                        else
                        {
                            studentName = studentDetails.FirstName + " " + studentDetails.LastName;
                        }

                        byte[] studentPhotoBytes = null;
                        try
                        {
                            // The photo is fetched once per grouped student, using the school and
                            // user id of the first user that lists it. If the fetch fails, the
                            // entry is created without a photo.
                            var studentPhoto = await GetStudentPhotoAsync(int.Parse(studentDetails.SchoolID), userDetails.UserID, studentDetails.StudentId);
                            studentPhotoBytes = studentPhoto.StudentPhoto;
                        }
                        catch (Exception photoException)
                        {
                            _logger.Error(photoException, "Error while getting student photo");
                        }

                        groupedStudent = new GroupedStudent(studentDetails.StudentId, studentName, studentPhotoBytes, isSelectedStudent);
                        groupedStudentsCollection.Add(groupedStudent);
                        studentPhotoBytes = null;
                    }

                    var userFullName = userDetails.FirstName + " " + userDetails.LastName;
                    if (isSelectedStudent)
                    {
                        groupedStudent.IsSelectedStudent = true;
                    }
                    // Each contact carries both the user's FullName and a name built from the
                    // user's first and last names.
                    groupedStudent.Contacts.Add(new GroupedStudentContact(userDetails.FullName, userFullName, studentDetails.SchoolID, userDetails.UserID, userDetails.UserEmail));
                }
            }

            var groupedStudents = new List<GroupedStudentCollection>();
            // The second pass runs after all users are grouped, so the selected user's full
            // student list is known when profile switches are decided.
            foreach (var (schoolId, students) in groupedStudentsDict)
            {
                foreach (var student in students)
                {
                    // Any student who is not under the active user, or whose school differs from
                    // that user's first student's school, needs a profile switch. If the selected
                    // user was filtered out, every student needs one.
                    bool isStudentForActiveAccount = (selectedUserDetails?.Students.FirstOrDefault(s => s.StudentId == student.StudentId) != null);
                    // The school comparison only runs when isStudentForActiveAccount is true. That
                    // requires selectedUserDetails to be non-null and to have students, so First
                    // cannot fail here.
                    if (!(isStudentForActiveAccount &&
                        schoolId.Equals(selectedUserDetails.Students.First().SchoolID)))
                    {
                        student.RequiresProfileSwitch = true;
                    }
                }
                groupedStudents.Add(students);
            }

            return new SwitchStudentContext(groupedStudents);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "GetSwitchStudentSelectionList() failed");
            throw;
        }
    }

    /// <summary>
    /// Works through the stored accounts one at a time and can remove accounts from the store while
    /// it goes. A problem with the selected account ends the whole call with a
    /// "SelectedUserNotAvailableException" exception, after that account is removed.
    /// </summary>
    public async Task<SwitchAccountContext> GetSwitchAccountContextAsync()
    {
        try
        {
            var items = new List<SelectAccountModel>();
            foreach (var account in _accountStore.GetAccounts())
            {
                try
                {
                    // Forces a token refresh only to test that the account still authenticates;
                    // the returned context is not used.
                    await _contextProvider.GetContextAsync(account, invalidateTokenCache: true);
                }
                catch (Exception ex)
                {
                    // Only a token failure on the selected account aborts the loop. Other accounts
                    // are removed with RemoveAccount and skipped, while the selected one goes
                    // through ForceRemoveAccount before the throw.
                    if (account.Username.Equals(_accountStore.GetSelectedAccount().Username))
                    {
                        _logger.Error(ex, "GetSwitchAccountSelectionList - Can't get token for selected account, account with {Email} will be FORCE REMOVED", account.Username);
                        _accountStore.ForceRemoveAccount(account);
                        throw new Exception("SelectedUserNotAvailableException");
                    }
                    _logger.Error(ex, "GetSwitchAccountSelectionList - Can't get token, account with {Email} will be removed", account.Username);
                    _accountStore.RemoveAccount(account);
                    continue;                    
                }
                
                // Forces another token refresh and returns only users that passed the validity
                // filter.
                List<QUALEDORUserDTO> userDetailsCollection = (await GetAccountUsersAsync(account, true)).ToList();
                if (account.Username.Equals(_accountStore.GetSelectedAccount().Username))
                {
                    // The selected account stays usable only if its profile user is still listed
                    // and that user's first student is in the profile's school.
                    var selectedUsersDetailsCollection = userDetailsCollection.FirstOrDefault(u => u.UserID == account.AccountProfile.UserId &&
                        u.Students.Any() && u.Students.First().SchoolID == account.AccountProfile.SchoolId.ToString());

                    if (selectedUsersDetailsCollection == null)
                    {
                        _accountStore.ForceRemoveAccount(account);
                        throw new Exception("SelectedUserNotAvailableException");
                    }
                }
                else if (!userDetailsCollection.Any())
                {
                    // If there is no users left for this account at all, it is automatically removed
                    _accountStore.RemoveAccount(account);
                    continue;
                }

                var contacts = new List<SelectAccountContactModel>();
                foreach (var userDetails in userDetailsCollection)
                {
                    // The account's contacts are built from its users. A contact is marked
                    // selected only when the user id and first student's school both match the
                    // selected account's profile, so contacts under other accounts are compared
                    // against that profile too.
                    var firstStudent = userDetails.Students.FirstOrDefault();
                    if (firstStudent == null)
                    {
                        if (userDetails.UserID == account.AccountProfile.UserId)
                        {
                            // If the selected user doesn't have a valid student
                            _accountStore.RemoveAccount(account);
                            throw new Exception("SelectedUserNotAvailableException");
                        }
                        continue;                        
                    }
                    
                    var isSelected = false;
                    var selectedAccount = _accountStore.GetSelectedAccount();
                    if (firstStudent.SchoolID.Equals(selectedAccount.AccountProfile.SchoolId.ToString()))
                    {
                        if (userDetails.UserID.Equals(selectedAccount.AccountProfile.UserId))
                        {
                            isSelected = true;
                        }
                    }

                    // Photos are stored on the student objects of this user list. Failures are
                    // logged and leave the photo unset.
                    foreach (var student in userDetails.Students)
                    {
                        try
                        {
                            var studentPhoto = await GetStudentPhotoAsync(int.Parse(student.SchoolID), userDetails.UserID, student.StudentId);
                            student.StudentPhoto = studentPhoto.StudentPhoto;
                        }
                        catch (Exception photoEx)
                        {
                            _logger.Error(photoEx, "Error while getting student photo");
                        }
                    }                    
                    
                    // The contact is listed under its first student's school.
                    contacts.Add(new SelectAccountContactModel(account, userDetails, firstStudent.StudentId, firstStudent.SchoolID, firstStudent.SchoolName, null, isSelected));
                }

                // An account whose profile user or school is missing is left out of the list. The
                // selected account has already been checked above.
                var accountUsersDetails = userDetailsCollection.FirstOrDefault(u => u.UserID == account.AccountProfile.UserId && account.AccountProfile.SchoolId.ToString() == u.Students.First().SchoolID);
                // An account whose profile user or school is no longer present is skipped after
                // its contacts were built.
                if (accountUsersDetails == null)
                    continue;
                // The account is labelled with its matching profile user's FullName.
                items.Add(new SelectAccountModel(account, accountUsersDetails.FullName, contacts));

            }

            return new SwitchAccountContext(items);
        }
        catch (Exception ex)
        {
            Log.Logger.Error(ex, "GetSwitchAccountSelectionList() failed");
            throw;
        }
    }

    /// <summary>
    /// The service answer "1" maps to CurrentPasswordInvalid and "0" to Success. Any other answer
    /// stays Error, and the stored account is left unchanged.
    /// </summary>
    public async Task<ChangePasswordResult> ChangePasswordAsync(string currentPassword, string newPassword)
    {
        var context = await _contextProvider.GetContextAsync();
        var result = await _serviceExecutor.PostAsync<SaveUserAccountDTO>("api/v1/qualedor/user/saveUserAccountSettings", new SaveUserAccountDTO()
        {
            languagePreference = "",
            emailAddress = "",
            newPassword = newPassword,
            currentPassword = currentPassword
        }, context.ServiceToken);
        var changePasswordResult = ChangePasswordResult.Error;
        if (result.Equals("1"))
        {
            changePasswordResult = ChangePasswordResult.CurrentPasswordInvalid;
        }
        else if (result.Equals("0"))
        {
            changePasswordResult = ChangePasswordResult.Success;
        }

        if (changePasswordResult == ChangePasswordResult.Success)
        {
            // On success, the new password is hashed and the selected account is replaced by a
            // copy holding the new hash and the same profile, so the stored credentials match the
            // server's.
            var hashedPassword = await _authenticationService.GetHashedPasswordAsync(newPassword);
            var selectedAccount = _accountStore.GetSelectedAccount();
            var newAccount = new QUALEDORAccount(selectedAccount, hashedPassword, selectedAccount.AccountProfile);
            _accountStore.UpdateAccount(newAccount);
        }

        return changePasswordResult;
    }

    /// <summary>
    /// Uses the same settings endpoint as the password change, with empty strings for the fields
    /// not being changed. The service's reply is ignored.
    /// </summary>
    public async Task ChangePreferredLanguageAsync(string languageId)
    {
        var context = await _contextProvider.GetContextAsync();
        await _serviceExecutor.PostAsync<SaveUserAccountDTO>("api/v1/qualedor/user/saveUserAccountSettings", new SaveUserAccountDTO()
        {
            languagePreference = languageId,
            emailAddress = "",
            newPassword = "",
            currentPassword = ""
        }, context.ServiceToken);
    }

    /// <summary>
    /// Resolves the context through the linked school and user, with no account and with the given
    /// student id, then uses the shared cached fetch.
    /// </summary>
    public async Task<QUALEDORStudentPhoto> GetStudentPhotoAsync(int schoolId, int userId, int studentId)
    {
        var linkedUser = new LinkedUser(schoolId, userId);
        var context = await _contextProvider.GetContextAsync(null, linkedUser, studentId);
        return await ExecuteGetStudentPhotoAsync(context.ServiceToken, schoolId, studentId);
    }

    /// <summary>
    /// Builds the service token straight from the given access token, bypassing the context
    /// provider. The account-users method uses this overload because it has no stored account to
    /// resolve from.
    /// </summary>
    public async Task<QUALEDORStudentPhoto> GetStudentPhotoAsync(AccessToken accessToken, int schoolId, int userId, int studentId)
    {
        var serviceToken = new ServiceToken(accessToken, new LinkedUser(schoolId, userId));
        return await ExecuteGetStudentPhotoAsync(serviceToken, schoolId, studentId);
    }

    /// <summary>
    /// A cache miss is signalled by KeyNotFoundException. The photo is then fetched, stored for ten
    /// minutes from now and returned. For example, school 12 and student 345 use the key
    /// "student_photo_12_345". Other cache errors are logged and return null. An exception from the
    /// fetch or insert inside the miss handler is not caught by the later catch and reaches the
    /// caller.
    /// </summary>
    private async Task<QUALEDORStudentPhoto> ExecuteGetStudentPhotoAsync(ServiceToken serviceToken, int schoolId, int studentId)
    {
        var cacheKey = $"student_photo_{schoolId}_{studentId}";
        try
        {
            var cachedData = await _cacheObjectStore.GetObjectAsync<QUALEDORStudentPhoto>(cacheKey);
            return cachedData;
        }
        catch (KeyNotFoundException ex)
        {
            var result = await _serviceExecutor.GetAsync<QUALEDORStudentPhoto>($"api/v1/studentDetails/photo/{studentId}", serviceToken);
            await _cacheObjectStore.InsertObjectAsync(cacheKey, result, DateTimeOffset.Now.AddMinutes(10));
            return result;
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Cache Error getting student image for {StudentId} on {SchoolId}", studentId, schoolId);
            return null;
        }
    }
}
