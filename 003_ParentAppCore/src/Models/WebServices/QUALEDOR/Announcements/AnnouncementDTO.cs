/*
 * Maps an announcements payload whose two result sets arrive under the JSON names "Table" and
 * "Table1". Announcements and their attachments are linked through AnnouncementID. Each
 * announcement derives read and diary-event flags from raw fields and builds a long-form date
 * label.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ParentApp.Core.Models.WebServices.QUALEDOR.Announcements
{
    public class AnnouncementsDTO
    {
        [JsonProperty("Table")]
        public ICollection<AnnouncementDTO> Announcements { get; set; }

        [JsonProperty("Table1")]
        public ICollection<AnnouncementAttachmentDTO> AnnouncementAttachments { get; set; }
    }

    public class AnnouncementDTO
    {
        public DateTime Date { get; set; }
        public string From { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public int AnnouncementID { get; set; }
        /// <summary>
        /// This is stored as an integer, and only the value 1 counts as read.
        /// </summary>
        public int IsRead { get; set; }
        public bool IsAnnouncementRead => IsRead == 1;
        public DateTime EventDate { get; set; }
        public string AnnouncementType { get; set; }
        /// <summary>
        /// This is a case-sensitive exact match on "DiaryEvent", and it decides which date
        /// FormattedDateStr shows.
        /// </summary>
        public bool IsDiaryEvent => AnnouncementType.Equals("DiaryEvent") ? true : false;

        /// <summary>
        /// Uses EventDate for diary events and Date otherwise, then adds an English ordinal suffix
        /// to the day. Days 11, 12 and 13 reach the default and get "th". Example: day 22 of month
        /// 3 gives "22nd", the current culture's name for month 3, and the four-digit year,
        /// separated by spaces.
        /// </summary>
        public string FormattedDateStr
        {
            get
            {
                var date = IsDiaryEvent ? EventDate : Date;
                string dayStr = date.Day.ToString();
                switch (date.Day)
                {
                    case 1: dayStr += "st"; break;
                    case 2: dayStr += "nd"; break;
                    case 3: dayStr += "rd"; break;
                    case 21: dayStr += "st"; break;
                    case 22: dayStr += "nd"; break;
                    case 23: dayStr += "rd"; break;
                    case 31: dayStr += "st"; break;
                    default: dayStr += "th"; break;
                }
                return dayStr + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(date.Month) + " " + date.ToString("yyyy");
            }
        }
    }
    public class AnnouncementAttachmentDTO
    {
        public int AnnouncementID { get; set; }
        public int AnnouncementAttachmentID { get; set; }
        public string FileName { get; set; }
        public string AttachmentsType { get; set; }
    }
}
