using System;

namespace ParentApp.Core.Models.WebServices.Exams
{
    /// <summary>
    /// An exam in the student's timetable. ExamTime is the start time as "HH:mm", so it sorts in
    /// time order.
    /// </summary>
    public class ExamTimetableDTO
    {
        public DateTime ExamDate { get; set; }
        public string ExamTime { get; set; }
        public string Subject { get; set; }
        public string Title { get; set; }
        public string Room { get; set; }
        public string Seat { get; set; }
    }
}
