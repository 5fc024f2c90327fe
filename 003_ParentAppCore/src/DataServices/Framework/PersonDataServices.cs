/*
 * Reads and writes a contact's messaging data and photos through the back end. Every method first
 * asks the context provider for a context, then uses its contact, student or school id in the
 * route and its service token for the call. Photos and attachments arrive as base64 text, which is
 * stripped of a data-URI prefix and quotes and decoded to bytes. Photos are then kept in the cache
 * object store for ten minutes under a key built from school and person id. Methods that take no
 * account use the provider's default context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Threading.Tasks;

using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Framework.Person;
using Serilog;

namespace ParentApp.Core.DataServices.Framework
{
    /// <summary>
    /// Person specific data services.
    /// </summary>
    public class PersonDataServices : IPersonDataServices
    {
        /// <summary>
        /// The service executor dependency which handles service requests.
        /// </summary>
        private readonly IServiceExecutor _serviceExecutor;

        /// <summary>
        /// The context provider for getting the data service execution context.
        /// </summary>
        private readonly IDataServiceContextProvider _contextProvider;

        /// <summary>
        /// Cache for decoded person photos; only GetPersonRawPhotoAsync writes and reads it.
        /// </summary>
        private readonly ICacheObjectStore _cacheObjectStore;

        /// <summary>
        /// Constructor PersonDataServices.
        /// </summary>
        /// <param name="serviceExecutor">The service executor dependency which handles service requests.</param>
        /// <param name="contextProvider"></param>
        public PersonDataServices(IServiceExecutor serviceExecutor, IDataServiceContextProvider contextProvider,
            ICacheObjectStore cacheObjectStore)
        {
            // Inject dependencies
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
            _cacheObjectStore = cacheObjectStore;
        }

        public async Task<ConversationResponseDTO> FindConversations(QUALEDORAccount account = null, bool showSchoolMessages = true)
        {
            var context = await _contextProvider.GetContextAsync(account);

            // The flag becomes part of the path as True or False, as bool.ToString produces.
            return await _serviceExecutor.GetAsync<ConversationResponseDTO>($"api/v1/person/{context.ContactId}/conversations/{showSchoolMessages}", context.ServiceToken);
        }

        /// <summary>
        /// Builds a message from the current context: the whole text is the body and its first 15
        /// characters the subject. For example, "Hello from home!" (16 chars) gets the subject
        /// "Hello from home".
        /// </summary>
        public async Task SendMessageAsync(int recipientId, string message, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);
            // Craft new message
            var newMessage = new SendMessageRequestDTO
            {
                StudentID = context.StudentId.ToString(),
                SenderID = context.ContactId.ToString(),
                Subject = message.Count() > 15 ? message.Substring(0, 15) : message,
                Body = message,
            };

            // A recipient of -1 is sent as 0; any other id passes through unchanged.
            recipientId = recipientId == -1 ? 0 : recipientId;
            newMessage.RecipientIDs.Add(recipientId.ToString());

            await _serviceExecutor.PostAsync($"api/v1/person/{context.ContactId}/messages", newMessage, context.ServiceToken);
        }

        /// <inheritdoc />
        public async Task<byte[]> GetPersonRawPhotoAsync(int personId, QUALEDORAccount account = null, bool isRefresh = false)
        {
            var context = await _contextProvider.GetContextAsync(account);
            // Cache key format: person_photo_/{school_id}/{person_id}
            var personPhotoKey = $"person_photo_/{context.SchoolId}/{personId}";

            // The cache is checked first, but isRefresh forces a new download even when a photo is
            // stored, and that download then replaces the cached copy.
            if (await _cacheObjectStore.HasObjectAsync<byte[]>(personPhotoKey) && !isRefresh)
            {
                return await _cacheObjectStore.GetObjectAsync<byte[]>(personPhotoKey);
            }

            var rawPhotoResult = await _serviceExecutor.GetAsync($"api/v1/person/rawphoto/{personId}", context.ServiceToken);
            // Only the exact jpg data-URI prefix is removed, then the surrounding JSON quotes.
            // Anything else left in the text makes Convert.FromBase64String throw a
            // FormatException.
            rawPhotoResult = rawPhotoResult.Replace("data:image/jpg;base64,", "");
            rawPhotoResult = rawPhotoResult.Replace("\"", "");
            var personPhoto = System.Convert.FromBase64String(rawPhotoResult);

            // The cached photo expires ten minutes after the local time of the download.
            await _cacheObjectStore.InsertObjectAsync(personPhotoKey, personPhoto, DateTimeOffset.Now.AddMinutes(10));
            return personPhoto;
        }

        /// <inheritdoc />
        public async Task<byte[]> GetPersonMessageAttachmentAsync(int personId, int messageId, int attachmentId, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);
            // Attachments use the same base64 cleanup as photos but are never cached.
            var attachmentResult = await _serviceExecutor.GetAsync($"api/v1/person/{personId}/messages/{messageId}/attachments/{attachmentId}", context.ServiceToken);
            attachmentResult = attachmentResult.Replace("data:image/jpg;base64,", "");
            attachmentResult = attachmentResult.Replace("\"", "");
            return System.Convert.FromBase64String(attachmentResult);
        }

        /// <inheritdoc />
        public async Task BulkUpdateMessageStatusAsync(IEnumerable<int> messageIDs)
        {
            // The ids are joined into one path segment, so [4, 7, 9] becomes
            // .../conversations/4,7,9/true. An empty sequence leaves that segment empty.
            var list = string.Join(",", messageIDs);
            var context = await _contextProvider.GetContextAsync();
            
            await _serviceExecutor.PostAsync($"api/v1/person/{context.ContactId}/conversations/{list}/true", context.ServiceToken);
        }

        /// <inheritdoc />
        public async Task<int> GetPreferredLanguageIdAsync()
        {
            var context = await _contextProvider.GetContextAsync();
            // The magic string below represents the GetPreferred language specific endpoint
            var result = await _serviceExecutor.GetAsync($"/api/v1/person/preferredLanguage/{context.ContactId}", context.ServiceToken);
            // On a failed parse the error is logged, and languageId keeps the default value
            // TryParse gives it, 0, which is then returned.
            if (!int.TryParse(result, out var languageId))
            {
                Log.Logger.Error("Can't parse int from {Content}", result);
            }
            return languageId;
        }
    }
}
