namespace ParentApp.Core.Models.WebServices.Exams
{
    /// <summary>
    /// One of the student's exam results; which grades are shown depends on the school's settings.
    /// </summary>
    public class ExamResultDTO
    {
        public string Subject { get; set; }
        public string Title { get; set; }
        public string Board { get; set; }
        public string CourseworkGrade { get; set; }
        public string ForecastGrade { get; set; }
        public string MarkGrade { get; set; }
        public string Result1 { get; set; }
        public string Result2 { get; set; }
    }
}
