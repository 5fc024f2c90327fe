/*
 * Sends user-level requests to the back end's QUALEDOR user routes: a message to the school, the
 * teacher lists for a contact or a student, a password change and an activity log entry. Each
 * method resolves a service context first and uses its contact and student ids in the route or
 * body, along with its service token. The password change turns the server's short text reply into
 * a ChangePasswordResult. The activity log maps an activity type to a fixed message and page id
 * before posting.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Models.WebServices.Shared;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Models.Environment;
using ParentApp.Core.Models.WebServices.QUALEDOR;
using ParentApp.Core.Models.WebServices.QUALEDOR.User;

using Serilog;

namespace ParentApp.Core.DataServices.QUALEDOR
{
    /// <summary>
    /// User specific data services for QUALEDOR use.
    /// </summary>
    public class UserDataServices : IUserDataServices
    {
        /// <summary>
        /// The service executor dependency which handles service requests.
        /// </summary>
        private readonly IServiceExecutor _serviceExecutor;

        /// <summary>
        /// The context provider for getting the data service execution context.
        /// </summary>
        private readonly IDataServiceContextProvider _contextProvider;

        /// <summary>
        /// Constructor UserDataServices.
        /// </summary>
        /// <param name="serviceExecutor">The service executor dependency which handles service requests.</param>
        /// <param name="contextProvider"></param>
        public UserDataServices(IServiceExecutor serviceExecutor, IDataServiceContextProvider contextProvider)
        {
            // Inject dependencies
            _serviceExecutor = serviceExecutor;
            _contextProvider = contextProvider;
        }

        /// <inheritdoc />
        public async Task SendMessageToSchoolAsync(string subject, string body, int? reportId = null)
        {
            // No account is passed, so the provider's default context supplies the sender, student
            // and token.
            var context = await _contextProvider.GetContextAsync();

            // The recipient is always 0, and the report id stays null unless the caller gives one.
            var sendMessage = new SendMessageDTO
            {
                recipientID = 0,
                senderID = context.ContactId,
                messageSubject = subject,
                messageBody = body,
                studentID = context.StudentId,
                reportID = reportId
            };

            // The DTO is posted with its type given explicitly; the reply is not used.
            await _serviceExecutor.PostAsync<SendMessageDTO>("api/v1/qualedor/user/sendMessage", sendMessage, context.ServiceToken);
        }

        /// <inheritdoc />
        public async Task<ICollection<TeacherDTO>> GetTeachersAsync(QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);
            // This route is keyed by contact only; GetTeachersForStudentAsync adds the student id
            // as a further segment.
            var requestString = $"api/v1/qualedor/user/teachers/{context.ContactId}";
            var serviceResponse =
                await _serviceExecutor.GetAsync<TableContainer<TeacherDTO>>(requestString, context.ServiceToken);

            // The container's Table is returned as received.
            return serviceResponse.Table;
        }

        /// <inheritdoc />
        public async Task<ICollection<TeacherDTO>> GetTeachersForStudentAsync(QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);
            // This is the same request as GetTeachersAsync with the context's student id appended
            // to the route.
            var requestString = $"api/v1/qualedor/user/teachers/{context.ContactId}/{context.StudentId}";
            var serviceResponse = await _serviceExecutor.GetAsync<TableContainer<TeacherDTO>>(requestString, context.ServiceToken);

            return serviceResponse.Table;
        }

        /// <inheritdoc />
        public async Task<ChangePasswordResult> UpdateUserPasswordAsync(string oldPassword, string newPassword, QUALEDORAccount account = null)
        {
            var context = await _contextProvider.GetContextAsync(account);
            // The account settings route also changes the language and email; empty strings leave
            // them as they are.
            var response = await _serviceExecutor.PostAsync<SaveUserAccountDTO>("api/v1/qualedor/user/saveUserAccountSettings", new SaveUserAccountDTO
            {
                languagePreference = "",
                emailAddress = "",
                newPassword = newPassword,
                currentPassword = oldPassword
            }, context.ServiceToken);

            // "0" means changed and "1" a wrong current password; any other answer is an error.
            switch (response)
            {
                case "0":
                    return ChangePasswordResult.Success;
                case "1":
                    return ChangePasswordResult.CurrentPasswordInvalid;
                // A null or empty reply also lands here and counts as an error.
                default:
                    return ChangePasswordResult.Error;
            }
        }

        /// <inheritdoc />
        public async Task SaveUserActivityAsync(QUALEDORUserActivityType activityType, int studentId = -1, QUALEDORAccount account = null)
        {
            // The optional studentId, -1 by default, is passed to the provider along with the
            // account; the resolved context supplies the ids used below.
            var context = await _contextProvider.GetContextAsync(account, studentId: studentId);
            // An activity type whose numeric value is 0 is sent with page id 15; every other type
            // is sent with 14.
            var lastAccessed = (int)activityType == 0 ? 15 : 14;
            // Any type without a case below keeps this empty message.
            var message = string.Empty;
            switch (activityType)
            {
                case QUALEDORUserActivityType.UserLogin:
                    message = "User Logged In";
                    break;
                case QUALEDORUserActivityType.AttendancePage:
                    message = "Visited Attendance Page";
                    break;
                case QUALEDORUserActivityType.BehaviourPage:
                    message = "Visited Behaviour Page";
                    break;
                case QUALEDORUserActivityType.ExamTimetablePage:
                    message = "Visited Exam Timetable Page";
                    break;
                case QUALEDORUserActivityType.HomeworkExtendedPage:
                    message = "Visited Homework Extended Page";
                    break;
                case QUALEDORUserActivityType.HomeworkBehaviourPage:
                    message = "Visited Homework Behaviour Page";
                    break;
                case QUALEDORUserActivityType.ParentsEveningPage:
                    message = "Visited Parents Evening Page";
                    break;
                case QUALEDORUserActivityType.ParentalConsentsPage:
                    message = "Visited Parental Consents Page";
                    break;
                case QUALEDORUserActivityType.OutstandingPaymentsPage:
                    message = "Visited Outstanding Payments Page";
                    break;
                case QUALEDORUserActivityType.ReportsPage:
                    message = "Visited Reports Page";
                    break;
                case QUALEDORUserActivityType.TimetablePage:
                    message = "Visited Timetable Page";
                    break;
                case QUALEDORUserActivityType.AcademicCalendarPage:
                    message = "Visited Academic Calender Page";
                    break;
                case QUALEDORUserActivityType.AnnouncementsPage:
                    message = "Visited Announcements Page";
                    break;
                case QUALEDORUserActivityType.MessagesPage:
                    message = "Visited Message Page";
                    break;
            }
            // The anonymous object's property names form the JSON body. schoolID is filled from
            // the context's student id, and clientIP is a fixed app label. The time is local time
            // formatted as year-month-day and 24-hour clock with seconds.
            var saveActivity = new
            {
                entityID = context.ContactId,
                schoolID = context.StudentId,
                loggedInMessage = message,
                lastAccessedPageID = lastAccessed,
                clientIP = "QUALEDOR App",
                deviceType = "",
                loggedInTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };

            // The post's reply is not read; this call only sends the activity record.
            await _serviceExecutor.PostAsync("api/v1/qualedor/user/saveUserActivity", saveActivity, context.ServiceToken);
        }
    }
}
