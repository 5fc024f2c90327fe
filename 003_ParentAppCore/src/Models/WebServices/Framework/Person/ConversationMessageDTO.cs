/*
 * One message in a conversation, with its date, subject, text, read flag, mode and attachments.
 * FormattedDate labels MessageDate relative to DateTime.Today at the moment it is read, using the
 * same rules as the conversation's last-message label.
 */
using System;
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.Framework.Person
{
    public class ConversationMessageDTO
    {
        public int MessageID { get; set; }
        public DateTime MessageDate { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public bool IsRead { get; set; }
        public MessageModeDTO Mode { get; set; }
        public IEnumerable<MessageAttachmentDTO> Attachments { get; set; }
        /// <summary>
        /// Today shows only the time, and the day before shows "Yesterday" plus the time. Two to
        /// six days ago shows the day of month plus the time. Older or future dates fall through to
        /// dd/MM/yyyy.
        /// </summary>
        public string FormattedDate
        {
            get
            {
                if (MessageDate.Date == DateTime.Today)
                {
                    return MessageDate.ToString("HH:mm");
                }
                else if (MessageDate.Date == DateTime.Today.AddDays(-1))
                {
                    return $"{"Yesterday"} {MessageDate.ToString("HH:mm")}";
                }
                else if (MessageDate.Date == DateTime.Today.AddDays(-2))
                {
                    // Example: a message on the 3rd at 09:30, viewed on the 5th, shows "3 09:30"
                    // with no month, so this label only works within the last week.
                    return $"{MessageDate.Day} {MessageDate.ToString("HH:mm")}";
                }
                else if (MessageDate.Date == DateTime.Today.AddDays(-3))
                {
                    return $"{MessageDate.Day} {MessageDate.ToString("HH:mm")}";
                }
                else if (MessageDate.Date == DateTime.Today.AddDays(-4))
                {
                    return $"{MessageDate.Day} {MessageDate.ToString("HH:mm")}";
                }
                else if (MessageDate.Date == DateTime.Today.AddDays(-5))
                {
                    return $"{MessageDate.Day} {MessageDate.ToString("HH:mm")}";
                }
                else if (MessageDate.Date == DateTime.Today.AddDays(-6))
                {
                    return $"{MessageDate.Day} {MessageDate.ToString("HH:mm")}";
                }
                else
                {
                    return $"{MessageDate.ToString("dd/MM/yyyy")}";
                }
            }
        }
    }
}
