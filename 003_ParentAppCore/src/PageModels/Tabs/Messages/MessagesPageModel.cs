/*
 * Backs a messages tab: initialisation refreshes the school configuration, decides whether new
 * conversations may be started, loads the user's conversations, attaches each message's
 * attachments and wraps every conversation in a presentation for binding. Photo loading and
 * activity logging are then started in the background without being awaited, so the page can show
 * conversations before their images arrive. RetrievePhotos walks the same
 * ConversationPresentations collection that initialisation has just filled. Two relay commands
 * navigate to the recipient list or to a single chat, passing the tapped conversation as route
 * data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using AppFramework.Core.PageModels.Base;
using Microsoft.Maui.Controls;
using ParentApp.Core.Constants;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Core.Contracts.DataServices.Administration.School;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using System.Collections.ObjectModel;
using AsyncAwaitBestPractices;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;

namespace ParentApp.Core.PageModels.Tabs.Messages
{
    public partial class MessagesPageModel : PageModelBase
    {
        private readonly IPageService _pageService;
        private readonly IAppEnvironment _appEnvironment;
        private readonly IPersonDataServices _personDataServices;
        private readonly ISchoolDataServices _schoolDataServices;
        private readonly IUserDataServices _userDataServices;

        private bool _isStartConversationEnabled;
        public bool IsStartConversationEnabled
        {
            get => _isStartConversationEnabled;
            set
            {
                // Skips the notification when the value is unchanged, so bindings only refresh on
                // a real change.
                if (_isStartConversationEnabled == value) return;
                _isStartConversationEnabled = value;
                OnPropertyChanged(nameof(IsStartConversationEnabled));
            }
        }

        private ObservableCollection<ConversationPresentation> _conversationPresentations;

        public ObservableCollection<ConversationPresentation> ConversationPresentations
        {
            get { return _conversationPresentations;}
            set
            {
                // ObservableCollection does not override Equals, so this is a reference check and
                // assigning a new collection always raises the notification.
                if (Equals(_conversationPresentations, value)) return; 
                _conversationPresentations = value; 
                OnPropertyChanged(nameof(ConversationPresentations));
            }
        }

        public MessagesPageModel(IPageService pageService,
            IAppEnvironment appEnvironment,
            IPersonDataServices personDataServices,
            ISchoolDataServices schoolDataServices,
            IUserDataServices userDataServices)
        {
            _pageService = pageService;
            _appEnvironment = appEnvironment;
            _personDataServices = personDataServices;
            _schoolDataServices = schoolDataServices;
            _userDataServices = userDataServices;
        }

        public override async Task InitializeAsync()
        {
            await _appEnvironment.SchoolConfiguration.RefreshAsync();
            // Starting a conversation is allowed if either school setting permits it, and is read
            // only after the refresh so it reflects current configuration.
            IsStartConversationEnabled = _appEnvironment.SchoolConfiguration.QUALEDORClassListPanelPopupAllowMessageTeacherDirectly || _appEnvironment.SchoolConfiguration.QUALEDORNotificationSettingsEnableContactSchool;
                    
            var conversationResponse = await _personDataServices.FindConversations(null, true);

            // A fresh collection replaces any earlier one, so calling this again rebuilds the list
            // instead of appending duplicates.
            ConversationPresentations = new ObservableCollection<ConversationPresentation>();

            foreach (var conversationDto in conversationResponse.Conversations)
            {
                if (conversationResponse.MessageAttachments != null)
                {
                    foreach (var conversationMessage in conversationDto.Messages)
                    {
                        // Where is deferred, so Attachments is re-filtered against the response's
                        // attachment list each time it is enumerated; a message with no matching
                        // attachments gets an empty sequence.
                        conversationMessage.Attachments = conversationResponse.MessageAttachments.Where(i => i.MessageID == conversationMessage.MessageID);
                    }
                }

                var conversationPresentation = new ConversationPresentation
                {
                    ConversationDTO = conversationDto
                };

                ConversationPresentations.Add(conversationPresentation);
            }

            // Not awaited: InitializeAsync returns while photos are still loading, and errors
            // escaping the loop are logged rather than thrown.
            RetrievePhotos().SafeFireAndForget(ex => LogException(ex));

            _userDataServices.SaveUserActivityAsync(QUALEDORUserActivityType.MessagesPage).SafeFireAndForget(ex => LogException(ex));
        }

        [RelayCommand]
        private async Task NavigateRecipientsAsync(object tappedEventArgs)
        {
            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.Recipient}");
        }

        [RelayCommand]
        private async Task NavigateChatAsync(ConversationPresentation conversationPresentation)
        {
            var isReport = false;

            // The pattern is false for a null ID, so only conversations tied to a published
            // document with a positive ID can count as a report.
            if (conversationPresentation.ConversationDTO.PublishedDocumentID is > 0)
            {
                // For example, tapping a conversation with PublishedDocumentID 42 sets isReport
                // only if the list also holds a conversation whose RecipientID is -1 and whose
                // PublishedDocumentID is null.
                var conversationWithProvisionOfReport = ConversationPresentations.FirstOrDefault(x => x.ConversationDTO?.RecipientID == -1 && x.ConversationDTO?.PublishedDocumentID == null);
                if (conversationWithProvisionOfReport != null)
                {
                    isReport = true;
                }
            }

            // The messaging page receives the conversation under "Data" and the report flag under
            // "IsReport".
            var declaredRouteData = new Dictionary<string, object>
            {
                { "Data", conversationPresentation.ConversationDTO },
                { "IsReport", isReport }
            };

            await _pageService.NavigateToAsync($"/{BRANELORNavigationRoute.Messaging}", declaredRouteData);
        }

        private async Task RetrievePhotos()
        {
            foreach (var conversationPresentation in ConversationPresentations)
            {
                // A positive RecipientID means a person, whose photo is fetched; zero or negative
                // IDs get the school logo, fetched again for each such conversation.
                if (conversationPresentation.ConversationDTO.RecipientID > 0)
                {
                    try
                    {
                        var personPhoto = await _personDataServices.GetPersonRawPhotoAsync(conversationPresentation.ConversationDTO.RecipientID);

                        // The factory builds a new MemoryStream over the same bytes each time the
                        // image source requests a stream.
                        conversationPresentation.PersonPhoto = ImageSource.FromStream(() => new MemoryStream(personPhoto));
                    }
                    catch (Exception ex)
                    {
                        // Each fetch has its own try block, so one failed photo leaves that entry
                        // without an image and the loop continues with the rest.
                        Console.WriteLine(ex);
                    }
                }
                else
                {
                    try
                    {
                        var schoolPhoto = await _schoolDataServices.GetSchoolLogoAsync();

                        conversationPresentation.PersonPhoto = ImageSource.FromStream(() => new MemoryStream(schoolPhoto));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
            }
        }
    }
}
