// Part of the stand-in school server (see Program.cs): a child's school records — timetable,
// attendance, behaviour, exams, detentions, homework and quizzes, reports, on-report periods,
// special needs, consents and dinner balance.

using System.Globalization;
using System.Text.Json.Nodes;

namespace SchoolServer.Routes;

public static class StudentRoutes
{
    public static void Map(WebApplication app)
    {
        // ---- years and timetable -----------------------------------------------------------

        // The school years, the current one first, with the child's year group in each.
        app.MapGet("api/v1/timetable/qualedor/years/{studentId:int}", (HttpContext context, int studentId) =>
        {
            var student = Api.Student(context, studentId);
            var data = Api.Data(context);
            var current = new SchoolCalendar(data).YearOf(data.Today);
            var years = data.Rows("AcademicYears").Where(y => y.Date("YearStartDate") <= data.Today)
                .OrderByDescending(y => y.Date("YearStartDate"))
                .Select((y, i) =>
                {
                    var yearGroup = student.Int("YearGroupID") - i - (current == null ? 1 : 0);
                    return (JsonNode)Json.Obj(("YearID", y.Int("YearID")), ("YearName", y.Str("YearName")), ("YearGroupID", yearGroup),
                        ("YearGroupName", "Year " + yearGroup), ("YearStartDate", y.Str("YearStartDate")));
                }).ToList();
            return Json.Answer(Json.Obj(("Table", years.ToJsonArray()), ("Table1", years.ToJsonArray())));
        });

        // The child's lessons in the week (Monday to Friday) of the given date.
        app.MapGet("api/v1/timetable/qualedor/studentTimetableByWeekStart", (HttpContext context, int studentid, int year, int month, int date) =>
        {
            Api.Student(context, studentid);
            var weekStart = SchoolCalendar.WeekStart(new DateTime(year, month, date));
            var lessons = Lessons(Api.Data(context), studentid, weekStart, weekStart.AddDays(4)).ToList();
            var periods = Api.Data(context).Rows("Periods").Select(p => (JsonNode)Json.Obj(("SystemPeriodName", p.Str("SystemPeriodName")),
                ("StartTime", p.Str("StartTime")), ("WeekBeginningDate", Json.Format(weekStart))));
            var timetable = lessons.Select(l => (JsonNode)Json.Obj(
                ("CollectionID", l.Class.Int("CollectionID")), ("Periods", l.Period.Str("SystemPeriodName")), ("SystemPeriodName", l.Period.Str("SystemPeriodName")),
                ("Subject", l.Subject.Str("SubjectName")), ("Class", l.Class.Str("Class")), ("TeacherName", l.Teacher.Str("Name")),
                ("SubjectColour", l.Subject.Str("SubjectColour")), ("WeekBeginningDate", Json.Format(weekStart)),
                ("StartDate", Json.Format(l.Start)), ("EndDate", Json.Format(l.End)), ("CalendarModelID", 1), ("CalendarID", l.Start.DayOfYear))).ToList();
            // The child's detentions that week come as periods of class "Detention" named by their session (the app marks them by that class).
            foreach (var detention in Api.Data(context).Rows("Detentions").Where(d => d.Int("StudentID") == studentid && d.Date("Date").Date >= weekStart && d.Date("Date").Date <= weekStart.AddDays(4)))
            {
                var start = detention.Date("Date").Date.Add(TimeSpan.Parse(detention.Str("StartTime"), CultureInfo.InvariantCulture));
                timetable.Add(Json.Obj(("CollectionID", 0), ("Periods", detention.Str("Session")), ("SystemPeriodName", detention.Str("Session")),
                    ("Subject", detention.Str("Subject")), ("Class", "Detention"), ("TeacherName", detention.Str("Teacher")), ("SubjectColour", Subject(Api.Data(context), detention.Int("SubjectID")).Str("SubjectColour")),
                    ("WeekBeginningDate", Json.Format(weekStart)), ("StartDate", Json.Format(start)), ("EndDate", Json.Format(start.AddMinutes(detention.Int("Duration")))),
                    ("CalendarModelID", 1), ("CalendarID", start.DayOfYear)));
            }
            return Json.Answer(Json.Obj(("Table", timetable.ToJsonArray()), ("Table1", periods.ToJsonArray()),
                ("Table2", new JsonArray(Json.Obj(("WeekBeginningDate", Json.Format(weekStart)), ("StartDate", Json.Format(weekStart)))))));
        });

        // ---- attendance --------------------------------------------------------------------

        // The marks of one day, one row a lesson (the lesson takes its session's mark), and the child's detentions that day.
        app.MapGet("api/v1/attendance/qualedor/tableRawData/{studentId:int}/{year:int}/{month:int}/{day:int}/{subjectId:int}",
            (HttpContext context, int studentId, int year, int month, int day, int subjectId) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var date = new DateTime(year, month, day);
            var attendance = new Attendance(data, studentId);
            var rows = new List<JsonNode>();
            if (attendance.IsMarked(date))
            {
                foreach (var lesson in Lessons(data, studentId, date, date).Where(l => subjectId == -1 || l.Subject.Int("SubjectID") == subjectId))
                {
                    var mark = attendance.Mark(date, lesson.Period.Str("Session"));
                    var row = attendance.Describe(mark);
                    row["SubjectID"] = lesson.Subject.Int("SubjectID");
                    row["SubjectName"] = lesson.Subject.Str("SubjectName");
                    row["SubjectColour"] = lesson.Subject.Str("SubjectColour");
                    row["AttendanceDate"] = Json.Format(lesson.Start);
                    row["Minute"] = lesson.Start.Hour * 60 + lesson.Start.Minute;
                    row["AttendanceMonth"] = month;
                    row["AttendanceYear"] = year;
                    row["PeriodName"] = lesson.Period.Str("SystemPeriodName");
                    row["Class"] = lesson.Class.Str("Class");
                    row["TeacherName"] = lesson.Teacher.Str("Name");
                    row["Title"] = lesson.Subject.Str("SubjectName");
                    row["AttendanceDateStr"] = lesson.Start.ToString("dd/MM/yyyy HH:mm");
                    row["IsLineVisible"] = true;
                    row["HasAttendanceData"] = true;
                    row["IsAttendanceModuleEnabled"] = true;
                    row["IsDetention"] = false;
                    rows.Add(row);
                }
            }
            foreach (var detention in data.Rows("Detentions").Where(d => d.Int("StudentID") == studentId && d.Date("Date").Date == date))
            {
                var start = date.Add(TimeSpan.Parse(detention.Str("StartTime"), CultureInfo.InvariantCulture));
                rows.Add(Json.Obj(("PeriodName", "Detention"), ("SubjectID", detention.Int("SubjectID")), ("SubjectName", detention.Str("Subject")),
                    ("AttendanceDate", Json.Format(start)), ("AttendanceMonth", month), ("AttendanceYear", year), ("Class", detention.Str("Room")),
                    ("TeacherName", detention.Str("Teacher")), ("Title", detention.Str("Name")), ("IsDetention", true), ("IsDetentionAttendanceAvailable", detention.Str("Attended") == "Yes"),
                    ("HasAttendanceData", false), ("IsAttendanceModuleEnabled", true), ("Detention", detention.Without("StudentID"))));
            }
            return Json.Answer(Json.TableContainer(rows));
        });

        // The year so far: subjects, the marks of each session (or of each lesson of one subject), the days, the key and the totals.
        app.MapGet("api/v1/attendance/qualedor/details/{studentId:int}/{yearId:int}/{subjectId:int}", (HttpContext context, int studentId, int yearId, int subjectId) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var year = data.Get("AcademicYears", "YearID", yearId);
            var calendar = new SchoolCalendar(data);
            var attendance = new Attendance(data, studentId);

            var subjects = data.Rows("Classes").Where(c => c.Ints("Students").Contains(studentId)).Select(c => c.Int("SubjectID")).Distinct()
                .Select(id => data.Get("Subjects", "SubjectID", id))
                .Select(s => (JsonNode)Json.Obj(("SubjectID", s.Int("SubjectID")), ("SubjectName", s.Str("SubjectName")), ("SubjectColour", s.Str("SubjectColour")), ("YearID", yearId)));

            var marks = new List<JsonNode>();
            var summary = new Dictionary<string, int> { ["P"] = 0, ["A"] = 0, ["U"] = 0, ["L"] = 0, ["?"] = 0 };
            var markedDays = year.Bool("RegistersTaken") ? calendar.SchoolDaysUpTo(data.Today, year) : Enumerable.Empty<DateTime>();
            foreach (var day in markedDays)
            {
                if (subjectId == -1)
                {
                    foreach (var session in new[] { "AM", "PM" })
                    {
                        var mark = attendance.Mark(day, session);
                        summary[mark.Str("MarkSign")]++;
                        marks.Add(SubjectMark(attendance, mark, null, day.AddHours(session == "AM" ? 9 : 13)));
                    }
                }
                else
                {
                    foreach (var lesson in Lessons(data, studentId, day, day).Where(l => l.Subject.Int("SubjectID") == subjectId))
                    {
                        var mark = attendance.Mark(day, lesson.Period.Str("Session"));
                        summary[mark.Str("MarkSign")]++;
                        marks.Add(SubjectMark(attendance, mark, subjectId, lesson.Start));
                    }
                }
            }

            var days = new List<JsonNode>();
            for (var day = year.Date("YearStartDate"); day <= year.Date("YearEndDate"); day = day.AddDays(1))
                days.Add(Json.Obj(("MonthName", day.Month), ("Year", day.Year), ("MonthStartDate", Json.Format(new DateTime(day.Year, day.Month, 1))),
                    ("Day", Json.Format(day)), ("DayStatusCode", calendar.DayType(day).Str("DayStatusCode"))));

            var key = Attendance.Categories.Select(c => (JsonNode)Json.Obj(("MarkMeaningName", attendance.Category(c.Sign)[0]), ("Colour", "#" + attendance.Category(c.Sign)[1])));

            var totals = Json.Obj(("StudentID", studentId), ("TotalMarks", summary.Values.Sum()));
            foreach (var (sign, prefix) in Attendance.Categories)
            {
                var category = attendance.Category(sign);
                totals[prefix + "Marks"] = summary[sign];
                totals[prefix + "Colour"] = "#" + category[1];
                totals[prefix + "MarkMeaningName"] = category[0];
                totals[prefix + "MarkMeaning"] = sign;
            }

            return Json.Answer(Json.Obj(("Table", subjects.ToJsonArray()), ("Table1", marks.ToJsonArray()), ("Table2", days.ToJsonArray()), ("Table3", key.ToJsonArray()),
                ("Table4", new JsonArray(Json.Obj(("YearName", year.Str("YearName"))))), ("Table5", new JsonArray(totals))));
        });

        // ---- behaviour ---------------------------------------------------------------------

        app.MapGet("api/v1/eventRecords/qualedor/eventsTableConfiguration", (HttpContext context) =>
            Json.Answer(Api.Data(context).Table("EventTableConfiguration")));

        app.MapGet("api/v1/eventRecords/qualedor/eventdetails/{studentId:int}/{yearId:int}", (HttpContext context, int studentId, int yearId) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var all = data.Rows("BehaviourEvents").Where(e => e.Int("StudentID") == studentId).ToList();
            var inYear = InYear(data, all, yearId).ToList();
            var events = inYear.Select(e => (JsonNode)Json.Obj(("EventRecordID", e.Int("EventRecordID")), ("StudentID", studentId), ("YearID", yearId),
                ("EventDate", e.Str("EventDate")), ("EventMonth", e.Date("EventDate").Month), ("EventYear", e.Date("EventDate").Year),
                ("EventType", e.Str("EventType")), ("Adjustment", e.Int("Adjustment")), ("SubjectID", e.Int("SubjectID")),
                ("SubjectColour", Subject(data, e.Int("SubjectID")).Str("SubjectColour")), ("EventColour", EventColour(context, e.Str("EventType")))));
            var allTime = Json.Obj(("ShowTotalPointsAllTime", all.Sum(e => e.Int("Adjustment"))),
                ("PositivePointsAllTime", all.Where(e => e.Int("Adjustment") > 0).Sum(e => e.Int("Adjustment"))),
                ("NegativePointsAllTime", all.Where(e => e.Int("Adjustment") < 0).Sum(e => e.Int("Adjustment"))));
            var actions = data.Rows("BehaviourActions").Select((a, i) => (JsonNode)Json.Obj(("ActionID", a.Int("ActionID")), ("ActionName", a.Str("ActionName")),
                ("ActionDescription", a.Str("ActionDescription")), ("SortingOrder", i + 1),
                ("Points", inYear.Where(e => e.Int("ActionID") == a.Int("ActionID")).Sum(e => Math.Abs(e.Int("Adjustment"))))));
            return Json.Answer(Json.Obj(("Table", events.ToJsonArray()), ("Table1", new JsonArray()), ("Table2", new JsonArray()), ("Table3", new JsonArray()),
                ("Table4", new JsonArray(allTime)), ("Table5", actions.ToJsonArray())));
        });

        // The year's events, newest first, a page at a time (a page size below 1 gives them all).
        app.MapGet("api/v1/eventRecords/qualedor/chronologicalEventDetails/{studentId:int}/{yearId:int}/{pageSize:int}/{pageNumber:int}",
            (HttpContext context, int studentId, int yearId, int pageSize, int pageNumber) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var events = InYear(data, data.Rows("BehaviourEvents").Where(e => e.Int("StudentID") == studentId), yearId)
                .OrderByDescending(e => e.Date("EventDate")).ToList();
            return Json.Answer(Json.Obj(("StudentEventsList", Page(events, pageSize, pageNumber).Select(e => (JsonNode)EventDetails(context, e)).ToJsonArray()),
                ("TotalRecordCount", events.Count)));
        });

        // Behaviour events about homework.
        app.MapGet("api/v1/qualedor/homework/behaviour/{studentId:int}/{yearId:int}/{pageSize:int}/{pageNumber:int}",
            (HttpContext context, int studentId, int yearId, int pageSize, int pageNumber) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var school = Api.School(context);
            var events = InYear(data, data.Rows("BehaviourEvents").Where(e => e.Int("StudentID") == studentId && e.Bool("IsHomework")), yearId)
                .OrderByDescending(e => e.Date("EventDate")).ToList();
            return Json.Answer(Json.Obj(("HomeworkList", Page(events, pageSize, pageNumber).Select(e => (JsonNode)Json.Obj(
                    ("EventName", e.Str("EventName")), ("EventDescription", e.Str("EventType")), ("EventDate", e.Str("EventDate")), ("Owner", e.Str("Owner")),
                    ("Comments", e.Str("Comments")), ("Subject", Subject(data, e.Int("SubjectID")).Str("SubjectName")),
                    ("SubjectColour", Subject(data, e.Int("SubjectID")).Str("SubjectColour")), ("SchoolName", school.Str("SchoolName")), ("SchoolID", school.Int("SchoolID")))).ToJsonArray()),
                ("TotalRecordCount", events.Count)));
        });

        // ---- exams and detentions ----------------------------------------------------------

        app.MapGet("api/qualedor/studentexams/timetable/{studentId:int}", (HttpContext context, int studentId) =>
        {
            Api.Student(context, studentId);
            return Json.Answer(Json.TableContainer(Api.Data(context).Rows("ExamTimetable").Where(e => e.Int("StudentID") == studentId)
                .OrderBy(e => e.Date("ExamDate")).ThenBy(e => e.Str("ExamTime"))));
        });

        app.MapGet("api/v1/exams/qualedor/results/{studentId:int}", (HttpContext context, int studentId) =>
        {
            Api.Student(context, studentId);
            return Json.Answer(Json.TableContainer(Api.Data(context).Rows("ExamResults").Where(e => e.Int("StudentID") == studentId)
                .OrderByDescending(e => e.Date("ResultDate"))));
        });

        app.MapGet("api/v1/detentions/qualedor/{studentId:int}", (HttpContext context, int studentId) =>
        {
            Api.Student(context, studentId);
            return Json.Answer(Json.TableContainer(Api.Data(context).Rows("Detentions").Where(d => d.Int("StudentID") == studentId)
                .OrderByDescending(d => d.Date("Date")).Select(d => (JsonNode)d.Without("StudentID")), "Detention"));
        });

        // ---- homework and quizzes ----------------------------------------------------------

        // Homework set for the child's classes up to the given day, in that day's school year.
        app.MapGet("api/v1/qualedor/homework/extendeddetails/{studentId:int}/{day:int}/{month:int}/{year:int}", (HttpContext context, int studentId, int day, int month, int year) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var homework = SetFor(data, studentId, "Homework", new DateTime(year, month, day)).ToList();
            var collections = homework.GroupBy(h => h.Int("CollectionID")).Select(g => (JsonNode)Json.Obj(("CollectionID", g.Key),
                ("CollectionDescription", Collection(data, g.Key)), ("Column1", g.Count())));
            var rows = homework.Select(h =>
            {
                var row = h.Copy();
                row["CollectionDescription"] = Collection(data, h.Int("CollectionID"));
                return (JsonNode)row;
            });
            var ids = homework.Select(h => h.Int("HomeworkID")).ToHashSet();
            var resources = data.Rows("HomeworkResources").Where(r => ids.Contains(r.Int("HomeworkID"))).Select(r => (JsonNode)r.Without("File"));
            return Json.Answer(Json.Obj(("Table", rows.ToJsonArray()), ("Table1", collections.ToJsonArray()), ("Table2", resources.ToJsonArray())));
        });

        app.MapGet("api/v1/qualedor/homework/resourceFile/{resourceId:int}", (HttpContext context, int resourceId) =>
        {
            var data = Api.Data(context);
            var resource = data.Get("HomeworkResources", "HomeworkResourceID", resourceId);
            var homework = data.Get("Homework", "HomeworkID", resource.Int("HomeworkID"));
            CheckClassVisible(context, homework.Int("CollectionID"));
            if (resource.Str("File") == null) throw new HttpError(404, "This resource is a link, not a file");
            return Json.AnswerString(Convert.ToBase64String(Files.Read(resource.Str("File"))));
        });

        app.MapGet("api/v1/qualedor/assignments/{studentId:int}", (HttpContext context, int studentId) =>
        {
            Api.Student(context, studentId);
            var school = Api.School(context);
            var assignments = Api.Data(context).Rows("OfficeAssignments").Where(a => a.Int("StudentID") == studentId).Select(a =>
            {
                var row = a.Without("StudentID");
                row["SchoolID"] = school.Int("SchoolID").ToString();
                row["SchoolName"] = school.Str("SchoolName");
                return (JsonNode)row;
            });
            return Json.Answer(Json.Obj(("Success", true), ("Message", ""), ("Assignments", assignments.ToJsonArray())));
        });

        app.MapGet("api/v1/qualedor/quiz/extendeddetails/{studentId:int}/{day:int}/{month:int}/{year:int}", (HttpContext context, int studentId, int day, int month, int year) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var quizzes = SetFor(data, studentId, "Quizzes", new DateTime(year, month, day)).ToList();
            var rows = quizzes.Select(q =>
            {
                var row = q.Copy();
                row["CollectionDescription"] = Collection(data, q.Int("CollectionID"));
                return (JsonNode)row;
            });
            var collections = quizzes.GroupBy(q => q.Int("CollectionID")).Select(g => (JsonNode)Json.Obj(("CollectionID", g.Key),
                ("CollectionDescription", Collection(data, g.Key)), ("CollectionCount", g.Count())));
            var ids = quizzes.Select(q => q.Int("QuizID")).ToHashSet();
            var resources = data.Rows("QuizResources").Where(r => ids.Contains(r.Int("QuizID"))).Select(r => (JsonNode)r.Without("File", "QuestionID"));
            return Json.Answer(Json.Obj(("Table", rows.ToJsonArray()), ("Table1", collections.ToJsonArray()), ("Table2", resources.ToJsonArray())));
        });

        app.MapGet("api/v1/students/{studentId:int}/quizzes/resources/{quizId:int}/{resourceId:int}/{questionId:int}",
            (HttpContext context, int studentId, int quizId, int resourceId, int questionId) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var quiz = data.Get("Quizzes", "QuizID", quizId);
            if (!ClassesOf(data, studentId).Contains(quiz.Int("CollectionID"))) throw new HttpError(403, "The quiz is not set for this child");
            var resource = data.Rows("QuizResources").FirstOrDefault(r => r.Int("QuizResourceID") == resourceId && r.Int("QuizID") == quizId && r.Int("QuestionID") == questionId)
                ?? throw new HttpError(404, "No such quiz resource");
            return Json.AnswerString(Convert.ToBase64String(Files.Read(resource.Str("File"))));
        });

        // ---- reports, on report, special needs ---------------------------------------------

        app.MapGet("api/v1/studentDetails/reports/{studentId:int}", (HttpContext context, int studentId) =>
        {
            Api.Student(context, studentId);
            return Json.Answer(Json.TableContainer(Api.Data(context).Rows("Reports").Where(r => r.Int("StudentID") == studentId)
                .OrderByDescending(r => r.Date("PublishedDate")).Select(r => (JsonNode)r.Without("File"))));
        });

        // A report's file, found by its path among the reports of the signed-in account's children.
        app.MapPost("api/v1/studentDetails/report", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var visible = Api.StudentIds(context);
            var report = Api.Data(context).Rows("Reports").FirstOrDefault(r => r.Str("DMSPath") == body.Str("filePath") && visible.Contains(r.Int("StudentID")))
                ?? throw new HttpError(404, "No report at " + body.Str("filePath"));
            return Json.AnswerString(Files.DataUrl(report.Str("File")));
        });

        // One row a signed lesson, each with its on-report period.
        app.MapGet("api/v1/studentdetails/onReport/{studentId:int}", (HttpContext context, int studentId) =>
        {
            Api.Student(context, studentId);
            var rows = Api.Data(context).Rows("OnReport").Where(r => r.Int("StudentID") == studentId).OrderByDescending(r => r.Date("StartDate"))
                .SelectMany(r => r.Array("Entries").OfType<JsonObject>().Select(e =>
                {
                    var row = r.Without("Entries", "StudentID");
                    foreach (var (name, value) in e) row[name] = value?.DeepClone();
                    return (JsonNode)row;
                }));
            return Json.Answer(Json.TableContainer(rows));
        });

        app.MapGet("api/v1/studentdetails/needs/{studentId:int}", (HttpContext context, int studentId) =>
        {
            Api.Student(context, studentId);
            var sen = Api.Data(context).Find("SEN", "StudentID", studentId);
            JsonArray WithStudent(string name) => (sen?.Array(name) ?? new JsonArray()).OfType<JsonObject>().Select(x =>
            {
                var row = x.Copy();
                row["StudentID"] = studentId;
                return (JsonNode)row;
            }).ToJsonArray();
            return Json.Answer(Json.Obj(("Table", WithStudent("Provisions")), ("Table1", WithStudent("Needs"))));
        });

        // ---- consents and dinner balance ---------------------------------------------------

        app.MapGet("api/v1/qualedor/parentalconsents/StudentParentalConsents/{studentId:int}", (HttpContext context, int studentId) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            return Json.AnswerList(data.Rows("ParentalConsentTypes").Select(t =>
            {
                var given = data.Rows("ParentalConsents").FirstOrDefault(c => c.Int("StudentID") == studentId && c.Int("ParentalConsentTypeID") == t.Int("ParentalConsentTypeID"));
                var row = t.Copy();
                row["StudentID"] = studentId;
                row["IsGranted"] = given != null && given.Bool("IsGranted");
                row["IsRevoked"] = given != null && !given.Bool("IsGranted");
                return (JsonNode)row;
            }));
        });

        // Grants and revokes consents ("1,3"); a consent the school does not let parents change can't be revoked once given.
        app.MapPost("api/v1/qualedor/parentalconsents/SaveStudentParentalConsents", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var studentId = body.Int("userID");
            Api.Student(context, studentId);
            Api.Contact(context, body.Int("ContactID"));
            var data = Api.Data(context);
            foreach (var (list, granted) in new[] { (body.Str("GrantedParentalConsentTypes"), true), (body.Str("RevokedParentalConsentTypes"), false) })
            {
                foreach (var typeId in Ids(list))
                {
                    var type = data.Get("ParentalConsentTypes", "ParentalConsentTypeID", typeId);
                    var row = data.Rows("ParentalConsents").FirstOrDefault(c => c.Int("StudentID") == studentId && c.Int("ParentalConsentTypeID") == typeId);
                    if (!granted && row != null && row.Bool("IsGranted") && !type.Bool("ShouldAllowChange"))
                        throw new HttpError(400, $"Consent '{type.Str("Title")}' can only be withdrawn through the school office");
                    if (row == null) row = data.Add("ParentalConsents", Json.Obj(("StudentID", studentId), ("ParentalConsentTypeID", typeId)));
                    row["IsGranted"] = granted;
                    row["ChangedBy"] = body.Int("ContactID");
                    row["ChangedOn"] = Json.Format(data.Now);
                }
            }
            return Results.Ok();
        });

        // The dinner money balance as a plain number, e.g. 8.40
        app.MapGet("api/v1/students/{studentId:int}/dinnerbalance", (HttpContext context, int studentId) =>
            Json.AnswerRaw(Api.Student(context, studentId).Dec("DinnerBalance").ToString("0.00", CultureInfo.InvariantCulture)));
    }

    // ---- helpers ---------------------------------------------------------------------------

    public sealed record Lesson(JsonObject Class, JsonObject Subject, JsonObject Teacher, JsonObject Period, DateTime Start, DateTime End);

    /// <summary>The child's lessons on the school days from first to last, from the weekly timetable.</summary>
    public static IEnumerable<Lesson> Lessons(SchoolData data, int studentId, DateTime first, DateTime last)
    {
        var timetable = data.Find("Timetables", "StudentID", studentId);
        if (timetable == null) yield break;
        var calendar = new SchoolCalendar(data);
        var periods = data.Rows("Periods").ToList();
        for (var day = first.Date; day <= last.Date; day = day.AddDays(1))
        {
            if (!calendar.IsSchoolDay(day) || timetable[day.DayOfWeek.ToString()] is not JsonArray codes) continue;
            for (var i = 0; i < codes.Count && i < periods.Count; i++)
            {
                var cls = data.Rows("Classes").First(c => c.Str("Class") == codes[i]!.GetValue<string>());
                var period = periods[i];
                yield return new Lesson(cls, Subject(data, cls.Int("SubjectID")), data.Get("Staff", "StaffID", cls.Int("StaffID")), period,
                    day.Add(TimeSpan.Parse(period.Str("StartTime"), CultureInfo.InvariantCulture)), day.Add(TimeSpan.Parse(period.Str("EndTime"), CultureInfo.InvariantCulture)));
            }
        }
    }

    public static JsonObject Subject(SchoolData data, int subjectId) => data.Find("Subjects", "SubjectID", subjectId) ?? Json.Obj(("SubjectName", ""), ("SubjectColour", "#78909C"));

    public static HashSet<int> ClassesOf(SchoolData data, int studentId) =>
        data.Rows("Classes").Where(c => c.Ints("Students").Contains(studentId)).Select(c => c.Int("CollectionID")).ToHashSet();

    private static void CheckClassVisible(HttpContext context, int collectionId)
    {
        var data = Api.Data(context);
        if (!Api.StudentIds(context).Any(s => ClassesOf(data, s).Contains(collectionId))) throw new HttpError(403, "Not set for this sign-in's children");
    }

    private static string Collection(SchoolData data, int collectionId) =>
        data.Find("HomeworkCollections", "CollectionID", collectionId)?.Str("CollectionDescription") ?? data.Get("Classes", "CollectionID", collectionId).Str("Class");

    /// <summary>Homework or quizzes set for the child's classes, available by the end of the date, in the date's school year.</summary>
    private static IEnumerable<JsonObject> SetFor(SchoolData data, int studentId, string table, DateTime date)
    {
        var classes = ClassesOf(data, studentId);
        var year = new SchoolCalendar(data).YearOf(date);
        return data.Rows(table).Where(h => classes.Contains(h.Int("CollectionID")) && h.Date("AvailableFrom") < date.Date.AddDays(1)
                && (year == null || h.Date("AvailableFrom") >= year.Date("YearStartDate")))
            .OrderByDescending(h => h.Date("DueDate"));
    }

    private static IEnumerable<JsonObject> InYear(SchoolData data, IEnumerable<JsonObject> events, int yearId)
    {
        var year = data.Find("AcademicYears", "YearID", yearId);
        return year == null ? events : events.Where(e => e.Date("EventDate") >= year.Date("YearStartDate") && e.Date("EventDate") < year.Date("YearEndDate").AddDays(1));
    }

    private static IEnumerable<T> Page<T>(IList<T> rows, int pageSize, int pageNumber) =>
        pageSize < 1 ? rows : rows.Skip((Math.Max(pageNumber, 1) - 1) * pageSize).Take(pageSize);

    private static string EventColour(HttpContext context, string eventType)
    {
        var configuration = Api.School(context)["Configuration"]!;
        var kind = eventType == configuration.Str("QUALEDORBehaviourModuleEventTypesPositiveText") ? "Positive"
            : eventType == configuration.Str("QUALEDORBehaviourModuleEventTypesNegativeText") ? "Negative" : "Natural";
        return "#" + configuration.Str($"QUALEDORBehaviourModuleEventTypes{kind}Color");
    }

    private static JsonObject EventDetails(HttpContext context, JsonObject e)
    {
        var data = Api.Data(context);
        var subject = Subject(data, e.Int("SubjectID"));
        var action = data.Find("BehaviourActions", "ActionID", e.Int("ActionID"));
        var colour = EventColour(context, e.Str("EventType"));
        return Json.Obj(("EventDate", e.Str("EventDate")), ("Instant", e.Str("EventDate")), ("Owner", e.Str("Owner")), ("EventName", e.Str("EventName")),
            ("EventColour", colour), ("EventColourHex", colour), ("EventType", e.Str("EventType")), ("Adjustment", e.Int("Adjustment")),
            ("Class", e.Str("Class")), ("Comments", e.Str("Comments")), ("Subject", subject.Str("SubjectName")), ("SubjectColour", subject.Str("SubjectColour")),
            ("OutcomeName", e.Str("OutcomeName")), ("OutcomeDescription", e.Str("OutcomeDescription")),
            ("ActionName", action?.Str("ActionName") ?? ""), ("ActionDescription", action?.Str("ActionDescription") ?? ""), ("Witness", e.Str("Witness")));
    }

    private static JsonObject SubjectMark(Attendance attendance, JsonObject mark, int? subjectId, DateTime when)
    {
        var row = attendance.Describe(mark);
        row["SubjectID"] = subjectId;
        row["AttendanceDate"] = Json.Format(when);
        row["AttendanceMonth"] = when.Month;
        row["AttendanceYear"] = when.Year;
        return row;
    }

    public static IEnumerable<int> Ids(string? list) =>
        (list ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(int.Parse);
}

/// <summary>
/// A child's registers: every school day up to today is marked present ("/" morning, "\" afternoon)
/// unless school.json's AttendanceExceptions says otherwise.
/// </summary>
public sealed class Attendance(SchoolData data, int studentId)
{
    /// <summary>The mark signs the app colours, with the name the totals use for each.</summary>
    public static readonly (string Sign, string Prefix)[] Categories = { ("P", "Present"), ("A", "Absent"), ("U", "UAbsent"), ("L", "Late"), ("?", "NotTaken") };

    private static readonly Dictionary<string, string> ConfigurationKeys = new()
    {
        ["P"] = "QUALEDORAttendanceModulePresentAttendance",
        ["A"] = "QUALEDORAttendanceModuleAuthorisedAbsentAttendance",
        ["U"] = "QUALEDORAttendanceModuleUnauthorisedAbsentAttendance",
        ["L"] = "QUALEDORAttendanceModuleLateAttendance",
        ["?"] = "QUALEDORAttendanceModuleNotTakenAttendance",
    };

    public bool IsMarked(DateTime day)
    {
        var calendar = new SchoolCalendar(data);
        var year = calendar.YearOf(day);
        return year != null && year.Bool("RegistersTaken") && day.Date <= data.Today && calendar.IsSchoolDay(day);
    }

    /// <summary>The mark row (from AttendanceMarks) of the morning ("AM") or afternoon ("PM") session.</summary>
    public JsonObject Mark(DateTime day, string session)
    {
        var exception = data.Rows("AttendanceExceptions").FirstOrDefault(e => e.Int("StudentID") == studentId && e.Date("Date") == day.Date);
        var code = exception?.Str(session) ?? (session == "AM" ? "/" : "\\");
        return data.Rows("AttendanceMarks").First(m => m.Str("Mark") == code);
    }

    /// <summary>The school's name and colours for a mark sign: [name, background, text].</summary>
    public string[] Category(string sign)
    {
        var school = data.Rows("Schools").First();
        return school["Configuration"]!.Str(ConfigurationKeys[sign]).Split(',');
    }

    public JsonObject Describe(JsonObject mark)
    {
        var category = Category(mark.Str("MarkSign"));
        return Json.Obj(("Mark", mark.Str("Mark")), ("MarkSign", mark.Str("MarkSign")), ("MarkMeaning", mark.Str("MarkMeaning")),
            ("MarkDescription", mark.Str("MarkDescription")), ("Colour", "#" + category[1]), ("TextColour", "#" + category[2]));
    }
}
