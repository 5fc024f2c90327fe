/*
 * Reads a child's records through the app's data services and checks counts, order and content
 * against the school server's data for each account. The records covered are attendance,
 * timetable, behaviour, exams, detentions, homework, reports, consents and the school calendar. No
 * test here pins the date, because the server starts on the data's own week. The report and
 * consent tests also write, then read the result back.
 */
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.Contracts.DataServices.Attendance;
using ParentApp.Core.Contracts.DataServices.Behaviour;
using ParentApp.Core.Contracts.DataServices.Curriculum;
using ParentApp.Core.Contracts.DataServices.Detentions;
using ParentApp.Core.Contracts.DataServices.Exams;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;

namespace ParentApp.Tests.Server;

/// <summary>A child's records, read through the app's data services from the stand-in school server.</summary>
public class MyChildTests
{
    [Fact]
    public async Task AttendanceCountsTheYearsMarksAndGivesADaysLessons()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var attendance = app.Get<IAttendanceDataServices>();

        // The year's totals are taken from the final row of Table5.
        var totals = (await attendance.GetStudentAttendanceDetailsAsync(26)).Table5.Last();
        // Every one of the day's six events is expected to carry the same mark.
        var illDay = await attendance.GetAttendanceEventsAsync(new DateTime(2026, 10, 12));

        Assert.Equal((5, 1, 0), (totals.AbsentMarks, totals.LateMarks, totals.UAbsentMarks));
        Assert.Equal(6, illDay.Count);
        Assert.All(illDay, e => Assert.Equal("I", e.Mark));
    }

    [Fact]
    public async Task TimetableGivesTheWeeksLessonsAndNoneInTheHoliday()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var timetable = app.Get<ITimetableDataServices>();

        // A date inside a term week returns that week's periods, 30 here, while a date in the
        // holiday returns none.
        var week = await timetable.GetStudentTimetableAsync(new DateTime(2026, 12, 9));
        var halfTerm = await timetable.GetStudentTimetableAsync(new DateTime(2026, 10, 28));

        Assert.Equal(new[] { "Registration", "Science", "French", "Maths", "English", "PE" },
            week.TimetablePeriods.Where(p => p.StartDate.Date == new DateTime(2026, 12, 9)).OrderBy(p => p.StartDate).Select(p => p.Subject));
        Assert.Equal(30, week.TimetablePeriods.Count);
        Assert.Empty(halfTerm.TimetablePeriods);
    }

    [Fact]
    public async Task BehaviourGivesTheYearsEventsNewestFirstAndTheAllTimePoints()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var behaviour = app.Get<IEventRecordsDataServices>();

        // The chronological list is expected newest first, so its first event is the latest. The
        // summary call gives the all-time points as a single entry.
        var events = await behaviour.GetChronologicalBehaviourEventsAsync(26);
        var summary = await behaviour.GetBehaviourEventsAsync(26);

        Assert.Equal(5, events.TotalRecordCount);
        Assert.Equal("Excellent homework", events.StudentEventsList.First().EventName);
        Assert.Equal(11, summary.AllTimePointsCollection.Single().ShowTotalPointsAllTime);
    }

    [Fact]
    public async Task ExamsAndDetentionsAreTheChilds()
    {
        await using var app = await SchoolServerApp.SamAsync();

        var exams = await app.Get<IExamDataServices>().GetExamTimetableAsync();
        var detentions = await app.Get<IDetentionDataServices>().GetDetentionsAsync(7003);

        // Exam times are compared in the order the service returns them, so a change of ordering
        // fails this check even with the same times.
        Assert.Equal(new[] { "09:00", "09:00", "13:30", "09:00" }, exams.Select(e => e.ExamTime));
        Assert.Equal(new[] { "After-school detention", "Homework detention" }, detentions.Select(d => d.Name));
    }

    [Fact]
    public async Task HomeworkSetByTheDayComesWithItsResourceFile()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var homework = app.Get<IHomeworkDataServices>();

        var set = await homework.FindExtendedHomeworkDetailsAsync(new DateTime(2026, 12, 8));
        // Single requires exactly one resource belonging to homework 601.
        var sheet = await homework.GetHomeworkResourceFileAsync(set.Resources.Single(r => r.HomeworkID == 601).HomeworkResourceID);

        // Sorted with Order() so the check does not depend on the order the homeworks come back
        // in.
        Assert.Equal(new[] { 601, 603, 604 }, set.Homeworks.Select(h => h.HomeworkID).Order());
        Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(sheet, 0, 4));
    }

    [Fact]
    public async Task AReportOpensAndACommentOnItStartsItsConversation()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var reports = await app.Get<IStudentDetailsDataServices>().GetReportsAsync();
        var autumn = reports.First();

        var file = await app.Get<IStudentDetailsDataServices>().GetReportAsync(autumn);
        // Commenting on the report opens a conversation linked to it by PublishedDocumentID, and
        // Single below expects exactly one such conversation.
        await app.Get<IDashboardDataServices>().SendReportCommentAsync(autumn, "Thank you, a lovely report.");
        var conversations = await app.Get<IPersonDataServices>().FindConversations();

        Assert.Equal("Autumn term report 2026", autumn.DocumentName);
        Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(file, 0, 4));
        Assert.Equal("Thank you, a lovely report.", conversations.Conversations.Single(c => c.PublishedDocumentID == autumn.ID).LastMessage);
    }

    [Fact]
    public async Task ConsentsGivenAndWithdrawnAreKept()
    {
        await using var app = await SchoolServerApp.JaneAsync();
        var consents = app.Get<IParentalConsentsDataServices>();

        // The first list is granted and the second revoked. Consent 3 is in neither list and is
        // expected to keep its granted state.
        await consents.SaveStudentParentalConsentsAsync(new List<int> { 2 }, new List<int> { 1 });
        var saved = (await consents.StudentParentalConsentsAsync()).ToDictionary(c => c.ParentalConsentTypeID);

        Assert.True(saved[2].IsGranted);
        Assert.True(saved[1].IsRevoked);
        Assert.True(saved[3].IsGranted);
    }

    [Fact]
    public async Task TheSchoolCalendarMarksHolidaysAndEvents()
    {
        await using var app = await SchoolServerApp.JaneAsync();

        var calendar = await app.Get<ICalendarDataServices>().GetAcademicCalendarAsync();

        // Single requires one calendar day entry for each date checked.
        Assert.Equal("Holiday", calendar.CalendarDays.Single(d => d.Day == new DateTime(2026, 10, 28)).DayStatusDescription);
        Assert.Equal("School Day", calendar.CalendarDays.Single(d => d.Day == new DateTime(2026, 12, 17)).DayStatusDescription);
        Assert.Contains(calendar.CalendarEvents, e => e.EventName == "Christmas concert" && e.EventStartDate.Date == new DateTime(2026, 12, 17));
    }
}
