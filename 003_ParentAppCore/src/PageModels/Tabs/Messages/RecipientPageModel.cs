/*
 * Lists the staff a parent can message and opens the messaging page for the one tapped.
 * ApplyQueryAttributes only notes whether "IsStudentTeachersOnly" was passed, and InitializeAsync
 * uses that to choose between the student's teachers and all teachers. It orders them by first
 * name, renames the entry with ID 0 to the school's name, and loads photos in the background when
 * the school allows it. StartConversationAsync passes an existing conversation with the chosen
 * person if there is one, otherwise the staff entry itself.
 */
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;

using AsyncAwaitBestPractices;

using CommunityToolkit.Mvvm.Input;

using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Administration.School;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.WebServices.Framework.Person;

using System.Collections.ObjectModel;
using System.IO;

using ParentApp.Core.Models.WebServices.QUALEDOR;

namespace ParentApp.Core.PageModels.Tabs.Messages;

public partial class RecipientPageModel : PageModelBase
{
    #region Commands
    #endregion

    #region Fields
    private readonly IPageService _pageService;
    private readonly IUserDataServices _userDataServices;
    private readonly IPersonDataServices _personDataServices;
    private readonly ISchoolDataServices _schoolDataServices;
    #endregion

    #region Properties
    public IAppEnvironment AppEnvironment { get; }
    public ObservableCollection<StaffPresentation> StaffPresentations
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(StaffPresentations));
        }
    }
    #endregion
    #region Constructor
    public RecipientPageModel(IPageService pageService, IUserDataServices userDataServices,
        IPersonDataServices personDataServices, ISchoolDataServices schoolDataServices, IAppEnvironment appEnvironment)
    {
        AppEnvironment = appEnvironment;
        _pageService = pageService;
        _userDataServices = userDataServices;
        _personDataServices = personDataServices;
        _schoolDataServices = schoolDataServices;
    }
    #endregion
    #region Methods

    /// <summary>
    /// Set from the key's presence alone; the entry's value is never read, and nothing here clears
    /// the flag once it is set.
    /// </summary>
    private bool _isStudentTeachersOnly;

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("IsStudentTeachersOnly"))
        {
            _isStudentTeachersOnly = true;
        }
    }

    public override async Task InitializeAsync()
    {
        try
        {
            IOrderedEnumerable<TeacherDTO> teacherCollection = null;
            if (_isStudentTeachersOnly)
            {
                teacherCollection = (await _userDataServices.GetTeachersForStudentAsync()).OrderBy(s => s.FirstName);
            }
            else
            {
                teacherCollection = (await _userDataServices.GetTeachersAsync()).OrderBy(s => s.FirstName);
            }

            // Both sources are sorted by FirstName before each teacher is wrapped in a
            // StaffPresentation.
            StaffPresentations = new ObservableCollection<StaffPresentation>();
            foreach (var item in teacherCollection)
            {
                var staff = new StaffPresentation
                {
                    TeacherDTO = item
                };
                // Each entry copies the school's photo setting, the same flag that decides below
                // whether photos are fetched at all.
                staff.IsStaffPhotoVisible = AppEnvironment.SchoolConfiguration.QUALEDORClassListPanelPopupAllowParentViewStaffPhotos;
                StaffPresentations.Add(staff);
            }

            // Teacher ID 0 marks the school's own entry, whose name is replaced by the school
            // name. An exception here or earlier is logged and leaves the list as built so far.
            var school = StaffPresentations.FirstOrDefault(i => i.TeacherDTO.TeacherID == 0);
            if (school != null)
            {
                var schoolDetails = await _schoolDataServices.GetSchoolDetailsAsync();
                school.TeacherDTO.TeacherName = schoolDetails.SchoolName;
            }

            if (AppEnvironment.SchoolConfiguration.QUALEDORClassListPanelPopupAllowParentViewStaffPhotos)
            {
                // Photos load without being awaited, so the list shows first and each image
                // appears once its download finishes.
                UploadPhotos().SafeFireAndForget(ex => { LogException(ex); });
            }
            
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
    }

    [RelayCommand]
    public async Task StartConversationAsync(StaffPresentation staffPresentation)
    {
        if (staffPresentation != null)
        {
            // Load all convos to see if we can use existing one
            var conversationsCollection = await _personDataServices.FindConversations();

            // The conversations are fetched a second time under the busy indicator, and that
            // result is the one searched. The recipient page is popped before the messaging page
            // opens.
            await IsBusyFor(async () => conversationsCollection = await _personDataServices.FindConversations());
            await _pageService.PopAsync();
           

            // Matching compares RecipientID with TeacherID, so the school entry (ID 0) reuses a
            // conversation whose RecipientID is 0. A ConversationDTO opens with its history, and a
            // StaffPresentation opens an empty chat.
            var conversation = conversationsCollection.Conversations.FirstOrDefault(c => c.RecipientID == staffPresentation.TeacherDTO.TeacherID);

            if (conversation != null)
            {
                var param = new Dictionary<string, object>
                {
                    { "Data", conversation }
                };

                await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.Messaging}", param);
            }
            else
            {
                var param = new Dictionary<string, object>
                {
                    { "Data", staffPresentation }
                };

                await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.Messaging}", param);
            }
        }
    }

    private async Task UploadPhotos()
    {
        foreach (var staffPresentation in StaffPresentations)
        {
            byte[] photo;
            // IDs above zero fetch the person's photo, while zero or below, including the school
            // entry, get the school logo. A failure for one entry is written to the console and
            // the loop moves on.
            if (staffPresentation.TeacherDTO.TeacherID > 0)
            {
                try
                {
                    photo = await _personDataServices.GetPersonRawPhotoAsync(staffPresentation.TeacherDTO.TeacherID);

                    var personPhoto = photo;
                    // FromStream takes a factory, so a new MemoryStream over the same bytes is
                    // created each time the image source is read.
                    staffPresentation.PersonPhoto = ImageSource.FromStream(() => new MemoryStream(personPhoto));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            else
            {
                try
                {
                    photo = await _schoolDataServices.GetSchoolLogoAsync();

                    var schoolPhoto = photo;
                    staffPresentation.PersonPhoto = ImageSource.FromStream(() => new MemoryStream(schoolPhoto));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }

            }


        }
    }
    #endregion
}
