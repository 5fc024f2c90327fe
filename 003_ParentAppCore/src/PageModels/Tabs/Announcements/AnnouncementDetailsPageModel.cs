/*
 * Shows one announcement and its attachments, both handed over as navigation parameters.
 * Initialization starts a call that marks the announcement as read without awaiting it, and
 * failures are logged. Tapping an attachment downloads its bytes while the busy state is shown,
 * then passes them to the document service to open.
 */
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.PageModels.Base;
using AsyncAwaitBestPractices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.Announcements;

namespace ParentApp.Core.PageModels.Tabs.Announcements;

public partial class AnnouncementDetailsPageModel : PageModelBase
{
    private readonly IPageService _pageService;
    private readonly IAnnouncementDataServices _announcementDataServices;
    private readonly IDocumentService _documentService;

    [ObservableProperty] private AnnouncementDTO? _announcement;
    [ObservableProperty] private List<AnnouncementAttachmentDTO>? _attachments;
    /// <summary>
    /// Command built in the constructor from AttachmentTappedAsync and exposed as a bindable
    /// property, alongside the command that [RelayCommand] generates for the same method.
    /// </summary>
    [ObservableProperty] private IAsyncRelayCommand<AnnouncementAttachmentDTO> attachmentTappedCommandAsync;

    public AnnouncementDetailsPageModel(IPageService pageService, IAnnouncementDataServices announcementDataServices, IDocumentService documentService)
    {
        _pageService = pageService;
        _announcementDataServices = announcementDataServices;
        _documentService = documentService;

        AttachmentTappedCommandAsync = new AsyncRelayCommand<AnnouncementAttachmentDTO>(AttachmentTappedAsync);
    }

    #region Overrides
    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // The keys must be "announcementDTO" and "attachments", the nameof values used by
        // AnnouncementsPageModel; a missing key or a value of another type throws here.
        Announcement = (AnnouncementDTO)query["announcementDTO"];
        Attachments = (List<AnnouncementAttachmentDTO>)query["attachments"];
    }

    public override Task InitializeAsync()
    {
        // This catch only sees synchronous failures, such as a null Announcement; exceptions from
        // the running task go to the SafeFireAndForget handler.
        try
        {
            //Mark the announcement as read
            _announcementDataServices.RemoveAsync(Announcement.AnnouncementID).SafeFireAndForget(ex => LogException(ex));
        }
        catch (Exception ex)
        {
            LogException(ex);
        }

        return Task.CompletedTask;
    }
    #endregion

    #region Commands
    [RelayCommand]
    async Task AttachmentTappedAsync(AnnouncementAttachmentDTO attachment)
    {
        try
        {
            byte[]? data = null;
            // data is assigned inside the lambda passed to IsBusyFor; if the download returns
            // null, no document is opened.
            await IsBusyFor(async () =>
            {
                data = await _announcementDataServices.GetAnnouncementDocumentAsync(attachment);
            });

            if (data != null)
                await _documentService.OpenDocument(attachment.FileName, data);
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
    #endregion
}
