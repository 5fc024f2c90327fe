// Part of the stand-in school server (see Program.cs): the signed-in account's users (contacts) and
// children, photos, teachers, account settings, activity and devices.

using System.Text.Json.Nodes;

namespace SchoolServer.Routes;

public static class UserRoutes
{
    public static void Map(WebApplication app)
    {
        // The account's users at the token's school, each with its children (photos only when asked).
        app.MapGet("api/v1/qualedor/user/userList", (HttpContext context, bool? includeStudentPhotosData) =>
        {
            var data = Api.Data(context);
            var school = Api.School(context);
            return Json.AnswerList(Api.Contacts(context).Select(c => (JsonNode)Json.Obj(
                ("UserID", c.Int("UserID")),
                ("SchoolId", c.Int("SchoolID")),
                ("SchoolName", school.Str("SchoolName")),
                ("FullName", c.Str("FullName")),
                ("FirstName", c.Str("FirstName")),
                ("LastName", c.Str("LastName")),
                ("UserEmail", c.Str("UserEmail")),
                ("ErrorMessage", null),
                ("Students", c.Ints("Students").Select(id => (JsonNode)StudentDto(data, data.Student(id), includeStudentPhotosData == true)).ToJsonArray()))));
        });

        app.MapGet("api/v1/studentDetails/photo/{studentId:int}", (HttpContext context, int studentId) =>
        {
            var student = Api.Student(context, studentId);
            var photo = student.Str("Photo");
            return Json.Answer(Json.Obj(("StudentPhoto", photo == null ? null : Convert.ToBase64String(Files.Read(photo)))));
        });

        // Teachers of all the contact's children, or of one child.
        app.MapGet("api/v1/qualedor/user/teachers/{contactId:int}", (HttpContext context, int contactId) =>
            Json.Answer(Json.TableContainer(Teachers(context, Api.Contact(context, contactId).Ints("Students")))));

        app.MapGet("api/v1/qualedor/user/teachers/{contactId:int}/{studentId:int}", (HttpContext context, int contactId, int studentId) =>
        {
            Api.Contact(context, contactId);
            Api.Student(context, studentId);
            return Json.Answer(Json.TableContainer(Teachers(context, new[] { studentId })));
        });

        // Password change (0 done, 1 current password wrong, as plain text; 400 for an empty new password) or communication language change (-1: none).
        app.MapPost("api/v1/qualedor/user/saveUserAccountSettings", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var account = Api.Account(context);
            if (string.IsNullOrEmpty(body.Str("newPassword")) && (!string.IsNullOrEmpty(body.Str("currentPassword")) || string.IsNullOrEmpty(body.Str("languagePreference"))))
                throw new HttpError(400, "A new password is needed");
            if (!string.IsNullOrEmpty(body.Str("newPassword")))
            {
                if (body.Str("currentPassword") != account.Str("Password"))
                    return Json.AnswerRaw("1");
                account["Password"] = body.Str("newPassword");
            }
            if (!string.IsNullOrEmpty(body.Str("languagePreference")))
            {
                var languageId = int.Parse(body.Str("languagePreference"));
                if (languageId != -1 && !Api.Data(context).Root["Lookups"]!["CommunicationLanguages"]!.AsArray().Any(l => l.Int("LanguageID") == languageId))
                    throw new HttpError(400, $"No language {languageId}");
                foreach (var contact in Api.Contacts(context)) contact["PreferredLanguageID"] = languageId;
            }
            return Json.AnswerRaw("0");
        });

        app.MapGet("api/v1/person/preferredLanguage/{contactId:int}", (HttpContext context, int contactId) =>
            Json.AnswerRaw(Api.Contact(context, contactId).Int("PreferredLanguageID").ToString()));

        app.MapPost("api/v1/qualedor/user/saveUserActivity", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            Api.Contact(context, body.Int("entityID"));
            Api.Data(context).Add("UserActivity", body);
            return Results.Ok();
        });

        app.MapPost("api/v1/devices/register", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            Api.Contact(context, body.Int("UserID"));
            var data = Api.Data(context);
            var devices = data.Table("Devices");
            foreach (var old in data.Rows("Devices").Where(d => d.Str("UniqueDeviceID") == body.Str("UniqueDeviceID") && d.Int("UserID") == body.Int("UserID")).ToList())
                devices.Remove(old);
            body["RegisteredAt"] = Json.Format(data.Now);
            devices.Add(body);
            return Results.Ok();
        });

        app.MapPost("api/v1/devices/deregister", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            Api.Contact(context, body.Int("UserID"));
            var data = Api.Data(context);
            foreach (var old in data.Rows("Devices").Where(d => d.Str("UniqueDeviceID") == body.Str("UniqueDeviceID") && d.Int("UserID") == body.Int("UserID")).ToList())
                data.Table("Devices").Remove(old);
            return Results.Ok();
        });
    }

    /// <summary>A child as the app's QUALEDORStudentDTO.</summary>
    public static JsonObject StudentDto(SchoolData data, JsonObject student, bool withPhoto)
    {
        var dto = student.Without("Photo", "DateOfBirth", "DinnerBalance");
        var born = student.Date("DateOfBirth");
        var age = data.Today.Year - born.Year - (data.Today.DayOfYear < born.DayOfYear ? 1 : 0);
        dto["StudentAge"] = age;
        dto["StudentPhoto"] = withPhoto && student.Str("Photo") != null ? Convert.ToBase64String(Files.Read(student.Str("Photo"))) : null;
        dto["HasInstalmentsOrOutstandingPayments"] = student.Bool("HasInstalmentsOrOutstandingPayments")
            || data.Rows("InstalmentPlans").Any(p => p.Int("StudentID") == student.Int("ID") && p.Array("Items").Any(i => !i.Bool("IsPaid")));
        return dto;
    }

    /// <summary>The teachers of the children's classes, once each, by name.</summary>
    public static IEnumerable<JsonNode> Teachers(HttpContext context, IEnumerable<int> studentIds)
    {
        var data = Api.Data(context);
        var ids = studentIds.ToHashSet();
        return data.Rows("Classes").Where(c => c.Ints("Students").Any(ids.Contains))
            .Select(c => c.Int("StaffID")).Distinct()
            .Select(id => data.Get("Staff", "StaffID", id))
            .OrderBy(s => s.Str("Name"))
            .Select(s => (JsonNode)Json.Obj(("TeacherID", s.Int("StaffID")), ("TeacherName", s.Str("Name"))))
            // The school itself is a recipient (TeacherID 0, the app names it) where parents may contact the school.
            .Concat(Api.School(context)["Configuration"]!.Str("QUALEDORNotificationSettingsEnableContactSchool") == "True"
                ? new[] { (JsonNode)Json.Obj(("TeacherID", 0), ("TeacherName", "School")) } : Array.Empty<JsonNode>());
    }
}

/// <summary>The files named in school.json (photos, reports, attachments), kept in files/ beside it.</summary>
public static class Files
{
    public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "files");

    public static byte[] Read(string name)
    {
        var path = Path.Combine(Folder, Path.GetFileName(name));
        if (!File.Exists(path)) throw new HttpError(404, "No file " + name);
        return File.ReadAllBytes(path);
    }

    /// <summary>The file as the app reads it: "data:image/jpg;base64,..." (the app strips that prefix whatever the file is).</summary>
    public static string DataUrl(string name) => "data:image/jpg;base64," + Convert.ToBase64String(Read(name));
}
