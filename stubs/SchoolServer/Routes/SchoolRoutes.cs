// Part of the stand-in school server (see Program.cs): the school, its settings and pages, its
// calendar, announcements, important documents and options.

using System.Text.Json.Nodes;

namespace SchoolServer.Routes;

public static class SchoolRoutes
{
    public static void Map(WebApplication app)
    {
        app.MapGet("api/v1/school/details/{schoolId:int}", (HttpContext context, int schoolId) =>
        {
            if (schoolId != Api.Session(context).SchoolId) throw new HttpError(403, $"The token is not for school {schoolId}");
            var school = Api.School(context);
            return Json.Answer(Json.Obj(("ID", school.Int("SchoolID")), ("SchoolName", school.Str("SchoolName")),
                ("Address", school["Address"]), ("Email", school["Email"]), ("Telephone", school["Telephone"])));
        });

        app.MapPost("api/v1/school/logo", (HttpContext context) => Json.AnswerString(Files.DataUrl(Api.School(context).Str("LogoFile"))));

        app.MapGet("api/v1/qualedor/configurations", (HttpContext context) =>
            Json.Answer(Json.TableContainer(Api.School(context)["Configuration"]!.AsObject()
                .Select(p => (JsonNode)Json.Obj(("KeyName", p.Key), ("KeyValue", p.Value?.DeepClone()))))));

        app.MapGet("api/v1/qualedor/pages", (HttpContext context) => Json.Answer(Api.School(context).Array("Pages")));

        // The terms and conditions the app shows (its TermsAndConditionsAddress), as HTML; asked for without a token.
        app.MapGet("proxy/config/TermsAndConditionsContent", (HttpContext context) =>
            Results.Content(Api.Data(context).Root.Str("TermsAndConditions"), "text/html")).WithMetadata(new Anonymous());

        // Options (e.g. GCSE choices) open to the child's year group.
        app.MapGet("api/v1/options/activesetupsmcas/{studentId:int}", (HttpContext context, int studentId) =>
        {
            var yearGroup = Api.Student(context, studentId).Int("YearGroupID");
            return Json.AnswerList(Api.Data(context).Rows("Options").Where(o => ForYearGroup(o, yearGroup)).Select(o => (JsonNode)o.Without("YearGroups")));
        });

        app.MapGet("api/v1/calendars/qualedor/academiccalendar", (HttpContext context) =>
        {
            var data = Api.Data(context);
            var calendar = new SchoolCalendar(data);
            var year = calendar.YearOf(data.Today) ?? data.Rows("AcademicYears").First();
            var events = data.Rows("CalendarEvents").ToList();
            var days = new JsonArray();
            var index = 0;
            for (var day = year.Date("YearStartDate"); day <= year.Date("YearEndDate"); day = day.AddDays(1))
            {
                var type = calendar.DayType(day);
                var hasEvents = events.Any(e => e.Date("EventStartDate").Date == day);
                days.Add(Json.Obj(("Index", index++), ("Month", day.Month), ("Year", day.Year), ("Day", Json.Format(day)), ("YearName", year.Str("YearName")),
                    ("DayStatusCode", type.Str("DayStatusCode")), ("DayStatusDescription", type.Str("DayStatusDescription")),
                    ("AMColour", type.Str("ColourCode")), ("PMColour", type.Str("ColourCode")), ("AMTextColour", type.Str("TextColour")), ("PMTextColour", type.Str("TextColour")),
                    ("HasDiaryEvents", hasEvents), ("DayFormatted", day.ToString("ddd d MMM yyyy"))));
            }
            var dayTypes = data.Rows("CalendarDayTypes").Select(t =>
            {
                var row = t.Copy();
                row["DayStatusCodeHex"] = "#" + t.Str("ColourCode");
                row["TextColourCodeHex"] = "#" + t.Str("TextColour");
                return (JsonNode)row;
            });
            var yearEvents = events.Where(e => e.Date("EventStartDate") >= year.Date("YearStartDate") && e.Date("EventStartDate") <= year.Date("YearEndDate").AddDays(1))
                .Select(e =>
                {
                    var row = e.Copy();
                    row["EventDisplayText"] = $"{e.Date("EventStartDate"):HH:mm} {e.Str("EventName")}";
                    return (JsonNode)row;
                });
            return Json.Answer(Json.Obj(("Table", days), ("Table1", dayTypes.ToJsonArray()), ("Table2", yearEvents.ToJsonArray())));
        });

        // Announcements for the contact about the child (the body is the child's id as a JSON string).
        app.MapPost("api/v1/qualedor/announcements/get/{contactId:int}", async (HttpContext context, int contactId) =>
        {
            Api.Contact(context, contactId);
            var body = await Json.ReadBody(context);
            var studentId = int.Parse(body!.GetValue<string>());
            var yearGroup = Api.Student(context, studentId).Int("YearGroupID");
            var status = AnnouncementStatus(Api.Data(context), contactId);
            var list = Api.Data(context).Rows("Announcements")
                .Where(a => ForYearGroup(a, yearGroup) && !status.Ints("Removed").Contains(a.Int("AnnouncementID")))
                .OrderByDescending(a => a.Date("Date")).ToList();
            var school = Api.School(context).Str("SchoolName");
            var announcements = list.Select(a =>
            {
                var isRead = status.Ints("Read").Contains(a.Int("AnnouncementID"));
                var row = a.Without("YearGroups", "Attachments");
                row["From"] = school;
                row["IsRead"] = isRead ? 1 : 0;
                row["IsAnnouncementRead"] = isRead;
                return (JsonNode)row;
            });
            var attachments = list.SelectMany(a => a.Array("Attachments").OfType<JsonObject>().Select(f =>
            {
                var row = f.Without("File");
                row["AnnouncementID"] = a.Int("AnnouncementID");
                return (JsonNode)row;
            }));
            return Json.Answer(Json.Obj(("Table", announcements.ToJsonArray()), ("Table1", attachments.ToJsonArray())));
        });

        // Takes an announcement off this contact's list (the body is its id).
        app.MapDelete("api/v1/qualedor/announcements/remove/{contactId:int}", async (HttpContext context, int contactId) =>
        {
            Api.Contact(context, contactId);
            var announcementId = (await Json.ReadBody(context))!.GetValue<int>();
            Api.Data(context).Get("Announcements", "AnnouncementID", announcementId);
            var removed = AnnouncementStatus(Api.Data(context), contactId).Array("Removed");
            if (!removed.Any(n => n!.GetValue<int>() == announcementId)) removed.Add(announcementId);
            return Results.Ok();
        });

        // An announcement's attachment ({"Item1": attachment id, "Item2": its type}); opening it marks the announcement read.
        app.MapPost("api/v1/qualedor/announcements/getFile", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var attachmentId = int.Parse(body.Str("Item1"));
            var announcement = Api.Data(context).Rows("Announcements")
                .FirstOrDefault(a => a.Array("Attachments").Any(f => f.Int("AnnouncementAttachmentID") == attachmentId)) ?? throw new HttpError(404, "No attachment " + attachmentId);
            var file = announcement.Array("Attachments").First(f => f.Int("AnnouncementAttachmentID") == attachmentId)!;
            foreach (var contact in Api.Contacts(context))
            {
                var read = AnnouncementStatus(Api.Data(context), contact.Int("UserID")).Array("Read");
                if (!read.Any(n => n!.GetValue<int>() == announcement.Int("AnnouncementID"))) read.Add(announcement.Int("AnnouncementID"));
            }
            return Json.AnswerString(Files.DataUrl(file.Str("File")));
        });

        app.MapGet("api/v1/qualedor/importantDocuments/{studentId:int}", (HttpContext context, int studentId) =>
        {
            var yearGroup = Api.Student(context, studentId).Int("YearGroupID");
            return Json.AnswerList(Api.Data(context).Rows("ImportantDocuments")
                .Where(d => ForYearGroup(d, yearGroup) && d.Date("StartDate") <= Api.Data(context).Now)
                .OrderByDescending(d => d.Date("StartDate"))
                // A document without files has no attachment list (null), which the app reads as nothing to open.
                .Select(d => (JsonNode)Json.Obj(("ImportantDocumentID", d.Int("ImportantDocumentID")), ("Title", d.Str("Title")), ("Message", d.Str("Message")),
                    ("StartDate", d.Date("StartDate").ToString("dd/MM/yyyy")),
                    ("Attchements", d.Array("Attachments").Count == 0 ? null : d.Array("Attachments").OfType<JsonObject>().Select(f => (JsonNode)f.Without("File")).ToJsonArray()))));
        });

        app.MapPost("api/v1/qualedor/importantDocuments/file/{attachmentId:int}", (HttpContext context, int attachmentId) =>
        {
            var file = Api.Data(context).Rows("ImportantDocuments").SelectMany(d => d.Array("Attachments").OfType<JsonObject>())
                .FirstOrDefault(f => f.Int("ImportantDocumentAttachmentID") == attachmentId) ?? throw new HttpError(404, "No document " + attachmentId);
            return Json.AnswerString(Files.DataUrl(file.Str("File")));
        });
    }

    /// <summary>A row with an empty "YearGroups" is for every year group.</summary>
    public static bool ForYearGroup(JsonObject row, int yearGroup)
    {
        var groups = row.Ints("YearGroups");
        return groups.Count == 0 || groups.Contains(yearGroup);
    }

    private static JsonObject AnnouncementStatus(SchoolData data, int contactId) =>
        data.Find("AnnouncementStatus", "ContactID", contactId)
        ?? data.Add("AnnouncementStatus", Json.Obj(("ContactID", contactId), ("Read", new JsonArray()), ("Removed", new JsonArray())));
}

/// <summary>The school's days: school days, weekends, holidays and closures, from the calendar in school.json.</summary>
public sealed class SchoolCalendar(SchoolData data)
{
    public JsonObject? YearOf(DateTime date) =>
        data.Rows("AcademicYears").FirstOrDefault(y => y.Date("YearStartDate") <= date.Date && date.Date <= y.Date("YearEndDate"));

    public JsonObject DayType(DateTime day)
    {
        var code = day.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday ? "$"
            : data.Rows("CalendarNonSchoolDays").FirstOrDefault(n => n.Date("From") <= day.Date && day.Date <= n.Date("To"))?.Str("DayStatusCode") ?? "-";
        return data.Rows("CalendarDayTypes").First(t => t.Str("DayStatusCode") == code);
    }

    public bool IsSchoolDay(DateTime day) => YearOf(day) != null && DayType(day).Str("DayStatusCode") == "-";

    /// <summary>The school days from the start of the date's school year up to and including the date.</summary>
    public IEnumerable<DateTime> SchoolDaysUpTo(DateTime date, JsonObject year)
    {
        for (var day = year.Date("YearStartDate"); day <= date.Date && day <= year.Date("YearEndDate"); day = day.AddDays(1))
            if (IsSchoolDay(day)) yield return day;
    }

    public static DateTime WeekStart(DateTime date) => date.Date.AddDays(-(((int)date.DayOfWeek + 6) % 7));
}
