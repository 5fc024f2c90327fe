/*
 * Wraps a list of conversations together with a separate flat list of message attachments.
 */
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.Framework.Person
{
    public class ConversationResponseDTO
    {
        public List<ConversationDTO> Conversations { get; set; }
        public List<MessageAttachmentDTO> MessageAttachments { get; set; }
    }
}
