/*
 * Messaging and person media: list conversations, send a message, fetch photos and attachments as
 * bytes, bulk-update message status, and read the preferred language id.
 */
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.Framework.Person;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ParentApp.Core.Contracts.DataServices.Framework
{
    public interface IPersonDataServices
    {
		Task<ConversationResponseDTO> FindConversations(QUALEDORAccount account = null, bool showSchoolMessages = true);

		Task SendMessageAsync(int recipientId, string message, QUALEDORAccount account = null);

		Task<byte[]> GetPersonRawPhotoAsync(int personId, QUALEDORAccount account = null, bool isRefresh = false);

		Task<byte[]> GetPersonMessageAttachmentAsync(int personId, int messageId, int attachmentId,QUALEDORAccount account = null);

		/// <summary>
		/// Takes only the message ids, with no account argument, unlike most methods here.
		/// </summary>
		Task BulkUpdateMessageStatusAsync( IEnumerable<int> messageIDs);

		Task<int> GetPreferredLanguageIdAsync();
	}
}
