/*
 * Backs a chat screen with one recipient. ApplyQueryAttributes reads the navigation's "Data"
 * entry, which may be a ConversationDTO, a StaffPresentation or a ParentsEveningBooking, and sets
 * the recipient ID, display name and message list from it. InitializeAsync then uses whether a
 * recipient ID above zero was set to pick which school setting enables messaging, loads the linked
 * report for report comments, and marks unread messages read in the background. A send adds the
 * message locally and broadcasts "NewMessageSent" only when it succeeds. The send button's state
 * and color follow MessageText.
 */
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Extensions;
using AppFramework.Core.PageModels.Base;

using AsyncAwaitBestPractices;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;

using ParentApp.Core.Models.WebServices.Administration.Students;
using ParentApp.Core.Models.WebServices.Framework.Person;

using System.Collections.ObjectModel;

namespace ParentApp.Core.PageModels.Tabs.Messages;

public partial class MessagingPageModel : PageModelBase
{
    #region Commands
    #endregion

    #region Fields
    private readonly IPageService _pageService;
    private readonly IPersonDataServices _personDataServices;
    private readonly IUserDataServices _userDataServices;
    private readonly IAppEnvironment _appEnvironment;
    private readonly IDocumentService _documentService;
    private readonly IStudentDetailsDataServices _studentDetailsDataServices;

    /// <summary>
    /// The bound message list is replaced whole by ApplyQueryAttributes and appended to after a
    /// successful send; it stays null if the passed Data had none of the handled types.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<ConversationMessageDTO> _conversationMessages;

    /// <summary>
    /// The generated setter calls OnMessageTextChanged, which drives the send button's color and
    /// enabled state.
    /// </summary>
    [ObservableProperty]
    private string _messageText;
    #endregion

    #region Properties
    /// <summary>
    /// Set in InitializeAsync from one of two school configuration flags, chosen by whether a
    /// recipient ID above zero was set.
    /// </summary>
    [ObservableProperty]
    private bool _isMessagingEnabled;
    public string RecipientName
    {
        get;
        set
        {
            if (string.Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(RecipientName));
        }
    }

    /// <summary>
    /// _isReport comes from the optional "IsReport" query entry. _reportId holds the conversation's
    /// PublishedDocumentID, which is used both to find Report and as an argument when messaging the
    /// school.
    /// </summary>
    private bool _isReport;
    private int? _reportId;

    public Color SendButtonBackgroundColor
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(SendButtonBackgroundColor));
        }
    }

    /// <summary>
    /// Empty and whitespace-only text both disable the button and give it the same color the
    /// constructor sets; any other text enables it, so "  " disables it while " a" enables it.
    /// </summary>
    partial void OnMessageTextChanged(string value)
    {
        if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
        {
            SendButtonBackgroundColor = Color.FromArgb("#CBD5E1");
            IsSendButtonEnabled = false;
            return;
        }

        SendButtonBackgroundColor = Color.FromArgb("#2563EB");
        IsSendButtonEnabled = true;
    }

    public bool IsSendButtonEnabled
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(IsSendButtonEnabled));
        }
    }

    /// <summary>
    /// Becomes true only when InitializeAsync finds a report whose ID matches _reportId.
    /// </summary>
    public bool IsReportVisible
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(IsReportVisible));
        }
    }


    public ReportDTO Report
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(nameof(Report));
        }
    }


    /// <summary>
    /// -1 means no recipient. Above zero, sends and the messaging setting take the teacher path;
    /// zero or below takes the school path.
    /// </summary>
    private int _recipientId = -1;
    #endregion

    #region Constructor
    public MessagingPageModel(IPageService pageService, IPersonDataServices personDataServices, IUserDataServices userDataServices,
        IAppEnvironment appEnvironment, IDocumentService documentService, IStudentDetailsDataServices studentDetailsDataServices)
    {
        _pageService = pageService;
        _personDataServices = personDataServices;
        _userDataServices = userDataServices;
        _appEnvironment = appEnvironment;
        _documentService = documentService;
        _studentDetailsDataServices = studentDetailsDataServices;

        // Starts disabled because MessageText begins null and OnMessageTextChanged has not run
        // yet.
        IsSendButtonEnabled = false;
        // Initial color is grey.
        SendButtonBackgroundColor = Color.FromArgb("#CBD5E1");

    }
    #endregion
    #region Methods

    public override void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // The indexer throws KeyNotFoundException if "Data" is absent, so every navigation here
        // must supply it; a value of any other type leaves all fields unchanged.
        var data = query["Data"];
        if (data is ConversationDTO conversation)
        {

            ConversationMessages = conversation.Messages.ToObservableCollection();

            _recipientId = conversation.RecipientID;
            RecipientName = conversation.RecipientName;
            _reportId = conversation.PublishedDocumentID;
            // "IsReport" is only read for a conversation and must hold a bool or the cast throws;
            // when true, the title shows a fixed label in place of the recipient's name.
            if (query.TryGetValue("IsReport", out var value))
            {
                _isReport = (bool)value;

                if (_isReport)
                {
                    RecipientName = "Report comments";
                }
            }
        }
        else if (data is StaffPresentation presentation)
        {
            // A teacher picked from the recipient list, like a parents' evening booking below,
            // opens with an empty message list and that person's ID as the recipient.
            RecipientName = presentation.TeacherDTO.TeacherName;

            _recipientId = presentation.TeacherDTO.TeacherID;
            ConversationMessages = new ObservableCollection<ConversationMessageDTO>();
        }
        else if (data is ParentApp.Core.Models.ParentsEvening.ParentsEveningBooking booking)
        {
            RecipientName = booking.StaffName;

            _recipientId = booking.StaffId; 
            ConversationMessages = new ObservableCollection<ConversationMessageDTO>();
        }
    }

    public override async Task InitializeAsync()
    {
        // Full setup runs only while IsInitialized is false; on later calls the page just
        // rebroadcasts "NewMessageSent".
        if (!IsInitialized)
        {
            if (_recipientId > 0)
            {
                IsMessagingEnabled = _appEnvironment.SchoolConfiguration.QUALEDORClassListPanelPopupAllowMessageTeacherDirectly;
            }
            else
            {
                IsMessagingEnabled = _appEnvironment.SchoolConfiguration.QUALEDORNotificationSettingsEnableContactSchool;
            }

            if (_isReport)
            {
                // All reports are fetched with -1 as the argument and the one whose ID equals
                // _reportId is kept; if none matches, Report is null and the report panel stays
                // hidden.
                var reportCollection = (await _studentDetailsDataServices.GetReportsAsync(-1)).ToObservableCollection();
                Report = reportCollection.FirstOrDefault(x => x.ID == _reportId);
                IsReportVisible = Report != null;
            }

            // Mark messages as read if we have a conversation
            UpdateMessageStatusesAsync().SafeFireAndForget(ex =>
            {
                // The status update is not awaited, and its failures are only logged, so
                // initialization neither waits for it nor fails because of it.
                Logger.Error(ex, "UpdateMessageStatusesAsync failed");

            });
        }
        else
        {
            // The broadcast runs on a pool thread after a 100 ms pause and is dispatched back to
            // the main thread, so listeners handle it on the UI thread after InitializeAsync has
            // returned.
            _ = Task.Run(() =>
            {
                Thread.Sleep(100);
                MainThread.BeginInvokeOnMainThread(() => { WeakReferenceMessenger.Default.Send("NewMessageSent"); });
            });
        }
    }

    public async Task UpdateMessageStatusesAsync()
    {
        if (ConversationMessages == null)
        {
            return;
        }

        // Unread IDs go out in batches of five: for 12 unread messages, i takes 0, 5 and 10,
        // giving calls with 5, 5 and 2 IDs. The local IsRead flags are left as they are, and a
        // failing batch stops the ones after it.
        var unreadMessages = ConversationMessages.Where(x => !x.IsRead).ToList();
        for (var i = 0; i < unreadMessages.Count; i += 5)
        {
            var messageIds = unreadMessages.Skip(i).Take(5).Select(x => x.MessageID).ToList();
            await _personDataServices.BulkUpdateMessageStatusAsync(messageIds);
        }
    }

    [RelayCommand]
    private async Task PresentReportDocumentAsync()
    {
        // With no report loaded, the command does nothing.
        if (Report == null)
        {
            return;
        }

        byte[] data = null;
        try
        {
            // The bytes are fetched under the busy indicator, then opened under a name joining
            // DMSPath and FormatType with a dot, so "abc" and "pdf" give "abc.pdf".
            await IsBusyFor(async () => data = await _studentDetailsDataServices.GetReportAsync(Report));

            var filename = Report.DMSPath + "." + Report.FormatType;
            await _documentService.OpenDocument(filename, data);
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
    }

    [RelayCommand]
    private async Task DoneTappedAsync()
    {
        // Done on the keyboard sends the same way as the send button.
        await SendMessageAsync();
    }

    [RelayCommand]
    private async Task SendMessageAsync()
    {
        if (string.IsNullOrEmpty(MessageText))
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(MessageText))
        {
            return;
        }

        // Send failures are logged inside IsBusyFor and not rethrown. The message is only
        // appended locally and the box cleared when the send succeeded.
        var sent = false;
        try
        {
            // A recipient above zero gets a direct message. Otherwise the text goes to the school
            // with a short subject and _reportId; each branch sets sent only after its service
            // call returns.
            if (_recipientId > 0)
            {
                await IsBusyFor(async () =>
                {
                    try
                    {
                        await _personDataServices.SendMessageAsync(_recipientId, MessageText);
                        sent = true;
                    }
                    catch (Exception exception)
                    {
                        Logger.Error(exception, "SendMessageAsync failed");
                    }
                });
            }
            else
            {
                await IsBusyFor(async () =>
                {
                    try
                    {
                        // The subject is the first 15 characters, so "Hello, can we talk soon?"
                        // (24 characters) gives "Hello, can we t"; text of 15 characters or fewer
                        // is used whole. A report comment replaces it with a fixed subject.
                        var subject = MessageText.Count() > 15 ? MessageText.Substring(0, 15) : MessageText;
                        if (_isReport)
                        {
                            subject = $"Report Comment for {RecipientName}";
                        }
                        await _userDataServices.SendMessageToSchoolAsync(subject, MessageText, _reportId);
                        sent = true;
                    }
                    catch (Exception exception)
                    {
                        Logger.Error(exception, "SendMessageToSchoolAsync failed");
                    }
                   
                });
            }

            if (!sent)
            {
                return;
            }

            try
            {
                // The local copy carries only the text, the current local time and Sent mode.
                // Clearing MessageText afterwards re-runs OnMessageTextChanged, which disables the
                // button again.
                ConversationMessages.Add(new ConversationMessageDTO
                {
                    Message = MessageText,
                    MessageDate = DateTime.Now,
                    Mode = MessageModeDTO.Sent
                });
                MessageText = "";
                // Tells any WeakReferenceMessenger listeners for this string that a message was
                // sent.
                WeakReferenceMessenger.Default.Send("NewMessageSent");
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "NewMessageSent failed");
            }   
            
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
    }

    /// <summary>
    ///     Gets the attachmentDTO using the API and downloads the attachmentDTO handles opening it .
    /// </summary>
    /// <param name="attachmentDTO">
    ///     The attachmentDTO object that contains the information about the attachmentDTO. Pass the specific
    ///     attachmentDTO that you want to open.
    /// </param>
    [RelayCommand]
    private async Task PresentAttachmentAsync(MessageAttachmentDTO attachmentDTO)
    {
        try
        {
            // The attachment is fetched for the selected user's ID with 0 as the second argument.
            // A null result opens nothing, and any error is logged.
            await IsBusyFor(async () =>

            {
                var attachment = await _personDataServices.GetPersonMessageAttachmentAsync(_appEnvironment.SelectedUser.UserDTO.UserID, 0, attachmentDTO.AttachmentID);

                if (attachment != null)
                    await _documentService.OpenDocument(attachmentDTO.FileName, attachment);
            });
        }
        catch (Exception exception)
        {
            LogException(exception);
        }
    }

    #endregion
}
