/*
 * Drives the child tab: it shows the selected student's name and photo, decides whether the
 * calendar is visible, and turns module taps into navigation. InitializeAsync loads the student
 * details and registers a messenger handler for SwitchStudentContextMessage once; StopAsync
 * unregisters it, so the page reacts to student-switch replies only between those calls. A switch
 * starts in PresentSwitchStudentSheetAsync, which refreshes the school configuration, fetches a
 * SwitchStudentContext and shows it in a bottom sheet. The reply arrives as a message and may ask
 * to clear the basket or confirm a profile change before AppEnvironment switches student, the
 * sheet closes and the details reload. Each handled message ends by broadcasting
 * "UpdateTabVisibility".
 */
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Contracts.Environment;
using AppFramework.Core.Models.Controls;
using AppFramework.Core.PageModels.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Environment;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
using ParentApp.Core.ViewModels.Attendance;

namespace ParentApp.Core.PageModels.Tabs.MyChild;

public partial class MyChildPageModel : PageModelBase
{
    /// <summary>
    /// Injected services. _accountStore is cast to IAccountStoreBase&lt;QUALEDORAccount&gt; each
    /// time the selected account is read, so the injected store must implement that interface or
    /// the cast throws InvalidCastException.
    /// </summary>
    private readonly IPageService _pageService;
    private readonly IBottomSheetService _bottomSheetService;
    private readonly IAccountStore _accountStore;
    private readonly IUserDataService _userDataService;
    private readonly IRemoteNotificationService _remoteNotificationService;
    private readonly IPersonDataServices _personDataServices;

    /// <summary>
    /// Source of the school configuration, selected user, shopping basket and the switch-student
    /// operation this page reads and calls.
    /// </summary>
    public IAppEnvironment AppEnvironment { get; }

    /// <summary>
    /// Generated StudentPhoto property; UpdateStudentDetails sets it only when the photo lookup
    /// returns a result, so otherwise the previous image stays.
    /// </summary>
    [ObservableProperty]
    private ImageSource studentPhoto;

    /// <summary>
    /// Generated StudentName property, rebuilt by UpdateStudentDetails after each load or switch.
    /// </summary>
    [ObservableProperty]
    private string studentName;

    private bool isCalendarVisible;
    /// <summary>
    /// Written by hand rather than generated; it raises PropertyChanged only when the value
    /// actually changes.
    /// </summary>
    public bool IsCalendarVisible
    {
        get => isCalendarVisible;
        set
        {
            if (isCalendarVisible == value)
                return;

            isCalendarVisible = value;
            OnPropertyChanged(nameof(IsCalendarVisible));
        }
    }

    public MyChildPageModel(
        IPageService pageService,
        IBottomSheetService bottomSheetService,
        IAppEnvironment appEnvironment,
        IAccountStore accountStore,
        IUserDataService userDataService,
        IRemoteNotificationService remoteNotificationService,
        IPersonDataServices personDataServices)
    {
        AppEnvironment = appEnvironment;
        _pageService = pageService;
        _bottomSheetService = bottomSheetService;
        _accountStore = accountStore;
        _userDataService = userDataService;
        _remoteNotificationService = remoteNotificationService;
        _personDataServices = personDataServices;

        // Names are matched exactly and case-sensitively; entries with a null Name are skipped so
        // Equals is never called on null.
        var timeTablePage = AppEnvironment.SchoolConfiguration.AvailablePages.FirstOrDefault(m => m.Name != null && m.Name.Equals("Timetable"));
        var attendancePage = AppEnvironment.SchoolConfiguration.AvailablePages.FirstOrDefault(m => m.Name != null && m.Name.Equals("Attendance"));

        // The calendar shows if either page exists and is enabled. Example: Timetable disabled and
        // Attendance enabled gives true; neither page configured gives false.
        IsCalendarVisible = (timeTablePage != null && timeTablePage.Enabled) || (attendancePage != null && attendancePage.Enabled);
    }

    /// <summary>
    /// The handler reaches the page through the recipient r instead of capturing this, so the
    /// lambda does not keep the weakly referenced page alive. Registering the same recipient and
    /// message type twice throws, which is why InitializeAsync checks IsRegistered first.
    /// </summary>
    private void RegisterMessaging()
    {
        //Subscribe for switch student context
        WeakReferenceMessenger.Default.Register<MyChildPageModel, SwitchStudentContextMessage>(this, async (r, m) =>
        {
            // The handler is an async void delegate, so this try/catch is the only place its
            // exceptions are caught.
            try
            {
                // This branch switches straight away, with no basket check and no confirmation
                // prompt.
                if (m.Message.Equals("ProfileDidSelect"))
                {
                    // Only the switch itself runs under the busy indicator; dismissing the sheet
                    // and reloading details happen after it.
                    await r.IsBusyFor(async () =>
                    {
                        var accountProfile = r.GetAccountProfile(m.Context);

                        await r.AppEnvironment.SwitchStudentAsync(accountProfile.SchoolId, accountProfile.UserId, accountProfile.StudentId);
                    });

                    // The switch must finish before UpdateStudentDetails, which reads
                    // AppEnvironment.SelectedUser and the selected account.
                    await r._bottomSheetService.DismissAsync();
                    await r.UpdateStudentDetails();
                }
                else
                {
                    //Check if there is a Basket Item / Shopping basket has items then we need to check the school

                    if (r.AppEnvironment.ShoppingBasket.BasketItems.Any())
                    {
                        // The target school and contact are compared with the current account to
                        // decide whether the basket must be cleared.
                        var selectedAccount = ((IAccountStoreBase<QUALEDORAccount>)r._accountStore).GetSelectedAccount();
                        var accountProfile = selectedAccount.AccountProfile;
                        var schoolId = "";
                        var contactId = 0;

                        if (m.Context.SelectedGroupedStudentContact != null)
                        {
                            schoolId = m.Context.SelectedGroupedStudentContact.SchoolId;
                            contactId = m.Context.SelectedGroupedStudentContact.ContactId;
                        }
                        else
                        {
                            // With no explicit contact, the student's first contact is the target;
                            // an empty Contacts list throws here and ends up in the catch below.
                            var contact = m.Context.SelectedGroupedStudent.Contacts.First();

                            schoolId = contact.SchoolId;
                            contactId = contact.ContactId;
                        }



                        // SchoolId is compared as text. Example: account school 42 and target "42"
                        // with the same contact gives no prompt; a different contact prompts even
                        // within the same school.
                        if (schoolId != accountProfile.SchoolId.ToString() || contactId != accountProfile.UserId)
                        {
                            var switchSchool = await r._pageService.DisplayAlert(" ", "Changing school will clear your basket. Do you wish to continue?", AppResources.Yes_Option, AppResources.No_Option, AlertType.User);

                            if (switchSchool)
                            {
                                r.AppEnvironment.ShoppingBasket.EmptyBasket();
                            }
                            else
                            {
                                // Declining leaves the basket and the sheet as they are; the
                                // finally block still sends "UpdateTabVisibility".
                                return;
                            }
                        }
                    }

                    // With exactly one contact, the user confirms a named profile change. With
                    // more than one, the current sheet is replaced by a SwitchStudentProfileView
                    // sheet carrying the same context, and no switch happens here.
                    if (m.Context.SelectedGroupedStudent.RequiresProfileSwitch)
                    {
                        if (m.Context.SelectedGroupedStudent.Contacts.Count == 1)
                        {
                            var firstContact = m.Context.SelectedGroupedStudent.Contacts.First();
                            var switchProfile = await r._pageService.DisplayAlert("", $"User profile will change to user '{firstContact.FullName}', do you want to continue?", AppResources.Yes_Option, AppResources.No_Option, AlertType.User);

                            // On decline nothing is switched and the sheet stays open.
                            if (switchProfile)
                            {
                                await r.IsBusyFor(async () =>
                                {
                                    var accountProfile = r.GetAccountProfile(m.Context);

                                    await r.AppEnvironment.SwitchStudentAsync(accountProfile.SchoolId, accountProfile.UserId, accountProfile.StudentId);
                                });

                                await r._bottomSheetService.DismissAsync();
                                await r.UpdateStudentDetails();
                            }
                        }
                        else
                        {
                            // The open sheet is dismissed before the next one is shown.
                            await r._bottomSheetService.DismissAsync();
                            await r._bottomSheetService.ShowBottomSheetAsync<SwitchStudentContext>("SwitchStudentProfileView", m.Context);
                        }
                    }
                    else
                    {
                        // No profile change is needed, so the switch happens without a prompt.
                        await r.IsBusyFor(async () =>
                        {
                            var accountProfile = r.GetAccountProfile(m.Context);

                            await r.AppEnvironment.SwitchStudentAsync(accountProfile.SchoolId, accountProfile.UserId, accountProfile.StudentId);
                        });

                        await r._bottomSheetService.DismissAsync();
                        await r.UpdateStudentDetails();
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Switch Student failed");
            }
            finally
            {
                // Runs on every path, including early return and failure.
                WeakReferenceMessenger.Default.Send<string>("UpdateTabVisibility");
            }
        });
    }

    /// <summary>
    /// An explicitly chosen contact wins over the student's first contact. Convert.ToInt32 turns
    /// "17" into 17 and null into 0, and throws FormatException for non-numeric text.
    /// </summary>
    private AccountProfile GetAccountProfile(SwitchStudentContext context)
    {
        if (context.SelectedGroupedStudentContact != null)
        {
            return new AccountProfile(Convert.ToInt32(context.SelectedGroupedStudentContact.SchoolId),
                                                      context.SelectedGroupedStudentContact.ContactId,
                                                      context.SelectedGroupedStudent.StudentId);
        }

        var contact = context.SelectedGroupedStudent.Contacts.First();
        return new AccountProfile(Convert.ToInt32(contact.SchoolId), contact.ContactId, context.SelectedGroupedStudent.StudentId);
    }

    private async Task UpdateStudentDetails()
    {
        // The school setting picks the preferred full name over first and last name.
        if (AppEnvironment.SchoolConfiguration.QUALEDORGeneralModule_ShowPreferredName)
        {
            StudentName = AppEnvironment.SelectedUser.SelectedStudent.StudentDTO.PreferredFullName;
        }
        else
        {
            // Example: "Amy" and "Lee" give "Amy Lee".
            StudentName = AppEnvironment.SelectedUser.SelectedStudent.StudentDTO.FirstName + " " + AppEnvironment.SelectedUser.SelectedStudent.StudentDTO.LastName;
        }

        try
        {
            var photo = AppEnvironment.SelectedUser.SelectedStudent.StudentDTO.StudentPhoto;

            var account = ((IAccountStoreBase<QUALEDORAccount>)_accountStore).GetSelectedAccount();
            // The photo is fetched for the currently selected account's school, user and student,
            // so it follows any switch made before this call.
            var profileAudit = await _userDataService.GetStudentPhotoAsync(account.AccountProfile.SchoolId, account.AccountProfile.UserId, account.AccountProfile.StudentId);

            if (profileAudit != null)
            {
                photo = profileAudit.StudentPhoto;

                // The factory builds a fresh MemoryStream on each call, because a stream can only
                // be read once.
                StudentPhoto = ImageSource.FromStream(() => new MemoryStream(photo));
            }
        }
        catch (Exception exception)
        {
            // A photo failure is only logged; the name set above is kept.
            Logger.Error(exception, "Retrieve Student Photo failed");
        }
    }

    public override async Task InitializeAsync()
    {
        // Details load before the handler is registered, so this first load cannot race a switch
        // message.
        await UpdateStudentDetails();

        // Skipping registration on later initializations avoids the exception a duplicate
        // registration would throw.
        if (!WeakReferenceMessenger.Default.IsRegistered<SwitchStudentContextMessage>(this))
        {
            RegisterMessaging();
        }
        // Asks for notification permission and clears the badge each time the tab initializes.
        _remoteNotificationService.RequestPermission();
        _remoteNotificationService.SetBadgeCount(0);
        WeakReferenceMessenger.Default.Send<string>("UpdateTabVisibility");

        // Only a message is sent here; the dialog itself is handled by whoever receives
        // "DisplayAppReviewDialog".
        if (AppEnvironment.ShouldDisplayAppStoreReviewDialog())
        {
            WeakReferenceMessenger.Default.Send<string>("DisplayAppReviewDialog");
        }
    }

    public override Task StopAsync()
    {
        // After this the page ignores switch replies until InitializeAsync registers it again.
        WeakReferenceMessenger.Default.Unregister<SwitchStudentContextMessage>(this);
        return base.StopAsync();
    }

    /// <summary>
    /// Generates PresentSwitchStudentSheetCommand.
    /// </summary>
    [RelayCommand]
    private async Task PresentSwitchStudentSheetAsync()
    {
        try
        {
            SwitchStudentContext switchStudentContext = null;
            await IsBusyFor(async () =>
            {
                // The configuration is refreshed first so the preferred-name flag passed to the
                // context lookup is current.
                await AppEnvironment.SchoolConfiguration.RefreshAsync();
                switchStudentContext = await _userDataService.GetSwitchStudentContextAsync(AppEnvironment.SchoolConfiguration.QUALEDORGeneralModule_ShowPreferredName);
            });

            // Details are reloaded before the sheet opens, so the page reflects the current
            // student behind it.
            await UpdateStudentDetails();
            await _bottomSheetService.ShowBottomSheetAsync<SwitchStudentContext>("SwitchStudentView", switchStudentContext);
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
    }

    [RelayCommand]
    private async Task CalendarDayTappedAsync(DateTime dt)
    {
        try
        {
            // The tapped date and false form the tuple handed to the view model's
            // InitializeCommand.
            var args = (dt, false);
            // The callback initializes the daily attendance view model before the sheet uses it.
            await _bottomSheetService.ShowBottomSheetAsync<DailyAttendanceViewModel>(async (viewModel) =>
            {
                await viewModel.InitializeCommand.ExecuteAsync(args);
            });
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
    }

    /// <summary>
    /// Maps a module name to a route by exact, case-sensitive match; unknown names do nothing.
    /// Clubs and Trips share the ClubsTrips route and differ only in the SelectedGroupType
    /// parameter.
    /// </summary>
    [RelayCommand]
    private async Task ModuleTappedAsync(AppModule appModule)
    {
        if (appModule.Name.Equals("WraparoundCareClubs"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.WraparoundCare, "SelectedGroupType", BRANELORGroupType.WraparoundCare);
        }
        else if (appModule.Name.Equals("Clubs"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.ClubsTrips, "SelectedGroupType", BRANELORGroupType.Clubs);
        }
        else if (appModule.Name.Equals("Trips"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.ClubsTrips, "SelectedGroupType", BRANELORGroupType.Trips);
        }
        else if (appModule.Name.Equals("OutstandingPayments"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.OutstandingPayments);
        }
        else if (appModule.Name.Equals(AppModule.Dinner))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Dinner);
        }
        else if (appModule.Name.Equals("ParentEvening"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.ParentsEvenings);
        }
        else if (appModule.Name.Equals("ImportantDocuments"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.ImportantDocuments);
        }
        else if (appModule.Name.Equals("Data Collection Form"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.DataCollection);
        }
        else if (appModule.Name.Equals("Behaviour"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Behaviour);
        }
        else if (appModule.Name.Equals("AcademicCalendar"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.SchoolCalendar);
        }
        else if (appModule.Name.Equals("Reports"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Reports);
        }
        else if (appModule.Name.Equals("Attendance"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Attendance);
        }
        else if (appModule.Name.Equals("Timetable"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Timetable);
        }
        else if (appModule.Name.Equals(AppModule.Exam))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Exams);
        }
        else if (appModule.Name.Equals(AppModule.Detention))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Detentions);
        }
        else if (appModule.Name.Equals("OnReport"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.OnReports);
        }
        else if (appModule.Name.Equals("ParentalConsents"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.ParentalConsents);
        }
        else if (appModule.Name.Equals("Options"))
        {
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Options);
        }
        else if (appModule.Name.Equals(AppModule.Teachers))
        {
            // The flag is passed as a navigation parameter so the recipient page receives it.
            var navigationParameters = new Dictionary<string, object>
            {
                { "IsStudentTeachersOnly", true }
            };
            await _pageService.NavigateToAsync(BRANELORNavigationRoute.Recipient, navigationParameters);
        }
        else if (appModule.Name.Equals("Homework"))
        {
            // Precedence: extended homework mode first, then the Office 365 or Google assignments
            // flag, then the fallback. Example: both flags true opens Homeworks.
            if (AppEnvironment.SchoolConfiguration.QUALEDORHomeworkModuleHomeworkModeIsExtended)
            {
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.Homeworks);
            }
            else if (AppEnvironment.SchoolConfiguration.MCASoffice365OrGoogleAssignmentsEnabled)
            {
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.OfficeHomeworks);
            }
            else
            {
                await _pageService.NavigateToAsync(BRANELORNavigationRoute.BehaviourHomeworks);
            }
        }
    }

    [RelayCommand]
    private async Task NavigateSettingsAsync()
    {
        // Always goes to the settings home route, whatever the current student.
        await _pageService.NavigateToAsync(BRANELORNavigationRoute.SettingsHome);
    }
}
