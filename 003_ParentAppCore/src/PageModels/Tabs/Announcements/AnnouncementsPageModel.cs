/*
 * Loads the announcements tab. It takes the title from the school's page configuration and records
 * a page visit without awaiting it. It then fetches the announcements and sets a no-data message
 * and colour when there are none. Tapping an announcement picks its attachments out of the loaded
 * result and navigates to the details page with both as parameters. Exceptions during
 * initialization are logged rather than rethrown.
 */
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR.Announcements;
using ParentApp.Core.Models.WebServices.QUALEDOR.Configuration;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;

namespace ParentApp.Core.PageModels.Tabs.Announcements;

public partial class AnnouncementsPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IAnnouncementDataServices _announcementDataServices;
    private readonly IUserDataServices _userDataServices;

    [ObservableProperty] private string? _navigationTitle;
    [ObservableProperty] private string? _noDataMessage;
    [ObservableProperty] private string? _noDataColor;
    [ObservableProperty] private AnnouncementsDTO? _announcements;


    public AnnouncementsPageModel(IPageService pageService, IAppEnvironment appEnvironment, IAnnouncementDataServices announcementDataServices, IUserDataServices userDataServices)
    {
        _pageService = pageService;
        _appEnvironment = appEnvironment;
        _announcementDataServices = announcementDataServices;
        _userDataServices = userDataServices;
    }

    public override async Task InitializeAsync()
    {
        try
        {
            // Finds the configured Announcements module to use its title; "Announcements" is the
            // fallback when the module is not listed.
            var announcementPage = _appEnvironment.SchoolConfiguration.AvailablePages.FirstOrDefault(m => m.Name.Equals(AppModule.Announcements));
            NavigationTitle = announcementPage != null ? announcementPage.Title : "Announcements";

            //save user page hit activity
            _userDataServices.SaveUserActivityAsync(QUALEDORUserActivityType.AnnouncementsPage, -1).SafeFireAndForget(ex => LogException(ex));

            Announcements = await _announcementDataServices.GetAnnouncementsAsync();
            // No data means either a null result or an empty Announcements list.
            if (Announcements == null || !Announcements.Announcements.Any())
            {
                NoDataMessage = _appEnvironment.SchoolConfiguration.QUALEDORAnnouncementModuleNoDataExistMessage;
                // The configured colour is stored without a leading '#', so one is added; for
                // example, "FF0000" becomes "#FF0000".
                NoDataColor = $"#{_appEnvironment.SchoolConfiguration.QUALEDORAnnouncementModuleNoDataExistMessageColour}";
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }

    #region Commands
    [RelayCommand]
    async Task AnnouncementTappedAsync(AnnouncementDTO announcementDTO)
    {
        // Attachments for all announcements arrive as one flat list and are filtered here by
        // AnnouncementID. This relies on Announcements having been loaded in InitializeAsync.
        var attachments = Announcements.AnnouncementAttachments.Where(a => a.AnnouncementID == announcementDTO!.AnnouncementID).ToList();
        // The keys come from nameof, giving "attachments" and "announcementDTO", which
        // AnnouncementDetailsPageModel reads in ApplyQueryAttributes. Renaming either local
        // variable changes its key and breaks the details page.
        var navParams = new Dictionary<string, object>
        {
            { nameof(attachments), attachments },
            { nameof(announcementDTO), announcementDTO! }
        };

        //navigate to announcement details page
        await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.AnnouncementDetails}", navParams);
    }
    #endregion
}
