/*
 * Lets the user pick one profile, grouped by school, to finish signing in. ApplyQueryAttributes
 * stores the sign-in context passed with the navigation. InitializeAsync then reads that context's
 * available contacts and builds one SchoolUsers group per school ID. ProfileTapped keeps at most
 * one SchoolUser selected across all groups. CompleteSignInAsync hands that user to the app
 * environment and then navigates, choosing the target by whether a parent PIN exists.
 */
using System.Collections.ObjectModel;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Models.WebServices.Authentication;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Core.PageModels.Startup;

public partial class SelectProfilePageModel(ParentApp.Core.Contracts.AppServices.IPageService pageService, IAppEnvironment appEnvironment,
    IPinService pinService) : PageModelBase
{
    #region Fields

    private readonly ParentApp.Core.Contracts.AppServices.IPageService _pageService = pageService;
    private readonly IAppEnvironment _appEnvironment = appEnvironment;
    private readonly IPinService _pinService = pinService;

    /// <summary>
    /// Only ApplyQueryAttributes sets this, so it must run before InitializeAsync or
    /// CompleteSignInAsync reads it.
    /// </summary>
    private SignInContext _signInContext;

    #endregion

    #region Properties
    [ObservableProperty]
    private ObservableCollection<SchoolUsers> _schoolUsers = [];

    #endregion

    #region Commands

    [RelayCommand]
    private async Task CompleteSignInAsync()
    {
        // Searches every group, so the selection is found whatever school it sits under; with no
        // selection an alert is shown instead.
        var selectedUser = SchoolUsers.SelectMany(u => u.Users).FirstOrDefault(i => i.IsSelected);
        if (selectedUser is not null)
        {
            _signInContext.SetSelectedUser(selectedUser.User);

            await IsBusyFor(async () => await _appEnvironment.CompleteSignInAsync(_signInContext));

            // A parent with a PIN goes to the absolute MyChild route made by the "//" prefix;
            // otherwise navigation goes to the relative EnterPin route.
            if(_pinService.HasPin(UserType.Parent))
                await _pageService.NavigateToAsync("//" + Core.Constants.BRANELORNavigationRoute.MyChild);
            else
                await _pageService.NavigateToAsync(Core.Constants.BRANELORNavigationRoute.EnterPin);
        }
        else
            await _pageService.DisplayAlert("", "Please select a profile to continue", AppResources.Ok_Option);
    }
    [RelayCommand]
    private void ProfileTapped(SchoolUser schoolUser)
    {
        // Clearing the previous selection first keeps it single; tapping the already selected
        // profile clears and resets it, so it stays selected.
        var user = SchoolUsers.SelectMany(u => u.Users).FirstOrDefault(i => i.IsSelected);
        if(user is not null) user.IsSelected = false;
        schoolUser.IsSelected = true;
    }

    #endregion

    #region Lifecycle

    public override async Task InitializeAsync()
    {
        try
        {
            foreach (var user in _signInContext.AvailableContacts)
            {
                // A contact's school comes from its first student; a contact without students
                // makes First throw, which ends the loop in the catch below and keeps the groups
                // built so far.
                var schoolId = user.Students.First().SchoolID;
                var schoolName = user.Students.First().SchoolName;
                var schoolUsers = SchoolUsers.FirstOrDefault(i => i.SchoolId.Equals(schoolId));
                if (schoolUsers == null)
                {
                    schoolUsers = new SchoolUsers(schoolId, schoolName, user);
                    SchoolUsers.Add(schoolUsers);
                }
                else
                    schoolUsers.Users.Add(new SchoolUser(user, false, true));
            }
        }
        catch (Exception e)
        {
            LogException(e);
        }
    }
    /// <summary>
    /// Throws if the key is missing or its value is not a SignInContext.
    /// </summary>
    public override void ApplyQueryAttributes(IDictionary<string, object> query)
        => _signInContext = (SignInContext) query["signInContext"];
    #endregion
}

public partial class SchoolUsers : ObservableObject
{
    public SchoolUsers(string schoolId, string schoolName, QUALEDORUserDTO user)
    {
        SchoolId = schoolId;
        SchoolName = schoolName;
        Users = [new SchoolUser(user, false, false)];
    }
    public string SchoolId { get; }
    public string SchoolName { get; }
    [ObservableProperty]
    private ObservableCollection<SchoolUser> _users;
}
public partial class SchoolUser : ObservableObject
{
    public SchoolUser(QUALEDORUserDTO user, bool isSelected, bool hasSeparator)
    {
        User = user;
        IsSelected = isSelected;
        HasSeparator = hasSeparator;
    }
    public QUALEDORUserDTO User { get;}
    [ObservableProperty]
    private bool _isSelected;
    [ObservableProperty]
    private bool _hasSeparator;
}
