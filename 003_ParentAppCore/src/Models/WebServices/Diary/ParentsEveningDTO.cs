using System;

namespace ParentApp.Core.Models.WebServices.Diary
{
    /// <summary>
    /// A parents' evening the student can book meetings at. After the booking deadline, or when
    /// the evening is view only, bookings can no longer be changed.
    /// </summary>
    public class ParentsEveningDTO
    {
        public int ParentsEveningID { get; set; }
        public string EventName { get; set; }
        public string EventDescription { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime BookingDeadline { get; set; }
        public string BookingDeadlineFormatted { get; set; }
        public bool IsDeadlinePassed { get; set; }
        public bool IsViewOnly { get; set; }
        public string StatusText { get; set; }
    }
}
