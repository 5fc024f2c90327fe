/*
 * Holds one conversation with a recipient: its messages, unread count, last message text and date,
 * and an optional published document id. FormattedDate labels the last message date by comparing
 * its calendar day with DateTime.Today, so the same object shows a different label once the day
 * changes.
 */
using System;
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.Framework.Person
{
    public class ConversationDTO
    {
        public int RecipientID { get; set; }
        public string RecipientName { get; set; }
        public List<ConversationMessageDTO> Messages { get; set; }
        public int UnreadCount { get; set; }
        public string LastMessage { get; set; }
        public DateTime LastMessageDate { get; set; }
        public int? PublishedDocumentID { get; set; }
        /// <summary>
        /// Today gives "HH:mm", yesterday gives "Yesterday HH:mm", and two to six days back gives
        /// the day of month and the time. Anything else, including future dates, gives dd/MM/yyyy.
        /// Example: a message on the 7th at 14:05, read on the 10th, gives "7 14:05".
        /// </summary>
        public string FormattedDate
        {
            get
            {
                if (LastMessageDate.Date == DateTime.Today)
                {
                    return LastMessageDate.ToString("HH:mm");
                }
                else if (LastMessageDate.Date == DateTime.Today.AddDays(-1))
                {
                    return $"{"Yesterday"} {LastMessageDate.ToString("HH:mm")}";
                }
                else if (LastMessageDate.Date == DateTime.Today.AddDays(-2))
                {
                    return $"{LastMessageDate.Day} {LastMessageDate.ToString("HH:mm")}";
                }
                else if (LastMessageDate.Date == DateTime.Today.AddDays(-3))
                {
                    return $"{LastMessageDate.Day} {LastMessageDate.ToString("HH:mm")}";
                }
                else if (LastMessageDate.Date == DateTime.Today.AddDays(-4))
                {
                    return $"{LastMessageDate.Day} {LastMessageDate.ToString("HH:mm")}";
                }
                else if (LastMessageDate.Date == DateTime.Today.AddDays(-5))
                {
                    return $"{LastMessageDate.Day} {LastMessageDate.ToString("HH:mm")}";
                }
                else if (LastMessageDate.Date == DateTime.Today.AddDays(-6))
                {
                    return $"{LastMessageDate.Day} {LastMessageDate.ToString("HH:mm")}";
                }
                else
                {
                    // An unset LastMessageDate ends up here as 01/01/0001.
                    return $"{LastMessageDate.ToString("dd/MM/yyyy")}";
                }
            }
        }
    }

}
