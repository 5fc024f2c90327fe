/*
 * Lists sixteen activity kinds a user can generate: a login and fifteen page visits.
 */
namespace ParentApp.Core.Models.WebServices.QUALEDOR.User
{
    public enum QUALEDORUserActivityType
    {
        /// <summary>
        /// Values are implicit from 0 in declaration order, so UserLogin is 0 and MessagesPage is
        /// 15; inserting or reordering members changes every later value.
        /// </summary>
        UserLogin,
        AttendancePage,
        BehaviourPage,
        TimetablePage,
        ExamTimetablePage,
        ExamResultsPage,
        DetentionsPage,
        HomeworkExtendedPage,
        HomeworkBehaviourPage,
        ParentsEveningPage,
        ParentalConsentsPage,
        OutstandingPaymentsPage,
        ReportsPage,
        AcademicCalendarPage,
        AnnouncementsPage,
        MessagesPage
    }
}
