/*
 * Describes one calendar event with its start and end times, name, description, colour, location
 * and type text. It also carries an attached document identified by EventDocumentID and
 * DocumentName. All members are plain settable properties.
 */
using System;
using ParentApp.Core.Extensions;
using AppFramework.Core.Extensions;

namespace ParentApp.Core.Models.WebServices.Curriculum
{
    public class CalendarEventDTO
    {
        public int EventID { get; set; }
        public DateTime EventStartDate { get; set; }
        public DateTime EventEndDate { get; set; }
        public string EventName { get; set; }
        public string EventDescription { get; set; }
        public string Colour { get; set; }
        public string Location { get; set; }
        public string EventDisplayText { get; set; }
        public string EventTypeDescription { get; set; }
        public int EventDocumentID { get; set; }
        public string DocumentName { get; set; }
    }
}
