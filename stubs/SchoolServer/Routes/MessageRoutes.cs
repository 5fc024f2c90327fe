// Part of the stand-in school server (see Program.cs): messages between a parent (contact) and
// staff, grouped into conversations; report comments; staff photos and message attachments.

using System.Text.Json.Nodes;

namespace SchoolServer.Routes;

public static class MessageRoutes
{
    /// <summary>Messages to "the school" (recipient 0) go to the school office.</summary>
    public const int SchoolOffice = 300;

    public static void Map(WebApplication app)
    {
        // The contact's conversations, one for each member of staff (and one for each report commented on), newest first.
        app.MapGet("api/v1/person/{contactId:int}/conversations/{showSchoolMessages}", (HttpContext context, int contactId, string showSchoolMessages) =>
        {
            Api.Contact(context, contactId);
            var data = Api.Data(context);
            var messages = data.Rows("Messages").Where(m => m.Int("ContactID") == contactId
                && (bool.Parse(showSchoolMessages) || !m.Bool("IsSchoolMessage"))).ToList();
            var conversations = messages.GroupBy(m => (Staff: m.Int("StaffID"), Report: m.Int("ReportID")))
                .Select(g =>
                {
                    var ordered = g.OrderBy(m => m.Date("MessageDate")).ToList();
                    var last = ordered.Last();
                    return (Last: last.Date("MessageDate"), Node: (JsonNode)Json.Obj(
                        ("RecipientID", g.Key.Staff == SchoolOffice ? -1 : g.Key.Staff), // -1: the school, no member of staff
                        ("RecipientName", data.Get("Staff", "StaffID", g.Key.Staff).Str("Name")),
                        ("Messages", ordered.Select(m => (JsonNode)Json.Obj(("MessageID", m.Int("MessageID")), ("MessageDate", m.Str("MessageDate")),
                            ("Subject", m.Str("Subject")), ("Message", m.Str("Message")), ("IsRead", m.Bool("IsRead")), ("Mode", m.Int("Mode")),
                            ("Attachments", m.Array("Attachments").OfType<JsonObject>().Select(a => (JsonNode)Attachment(m, a)).ToJsonArray()))).ToJsonArray()),
                        ("UnreadCount", ordered.Count(m => m.Int("Mode") == 0 && !m.Bool("IsRead"))),
                        ("LastMessage", last.Str("Message")),
                        ("LastMessageDate", last.Str("MessageDate")),
                        ("PublishedDocumentID", g.Key.Report == 0 ? null : (JsonNode)g.Key.Report)));
                })
                .OrderByDescending(c => c.Last).Select(c => c.Node);
            var attachments = messages.SelectMany(m => m.Array("Attachments").OfType<JsonObject>().Select(a => (JsonNode)Attachment(m, a)));
            return Json.Answer(Json.Obj(("Conversations", conversations.ToJsonArray()), ("MessageAttachments", attachments.ToJsonArray())));
        });

        // A message from the contact to a member of staff (RecipientIDs "0" is the school office).
        app.MapPost("api/v1/person/{contactId:int}/messages", async (HttpContext context, int contactId) =>
        {
            Api.Contact(context, contactId);
            var body = await Json.ReadObject(context);
            if (body.Int("SenderID") != contactId) throw new HttpError(400, "The sender is not the contact of the route");
            var studentId = body.Int("StudentID");
            Api.Student(context, studentId);
            foreach (var recipient in body.Array("RecipientIDs"))
                AddSent(context, contactId, Recipient(context, int.Parse(recipient!.GetValue<string>())), studentId, body.Str("Subject"), body.Str("Body"), null);
            return Results.Ok();
        });

        // A message to the school (about a report when reportID is given).
        app.MapPost("api/v1/qualedor/user/sendMessage", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var contactId = body.Int("senderID");
            Api.Contact(context, contactId);
            Api.Student(context, body.Int("studentID"));
            var reportId = body.Int("reportID");
            if (reportId > 0) Report(context, reportId);
            AddSent(context, contactId, Recipient(context, body.Int("recipientID")), body.Int("studentID"), body.Str("messageSubject"), body.Str("messageBody"), reportId > 0 ? reportId : null);
            return Results.Ok();
        });

        // A parent's comment on a report: it starts (or continues) the report's conversation with the school office.
        app.MapPost("api/v1/qualedor/dashboard/SendReportComment/{contactId:int}", async (HttpContext context, int contactId) =>
        {
            Api.Contact(context, contactId);
            var body = await Json.ReadObject(context);
            var report = Report(context, body.Int("ReportDocumentID"));
            AddSent(context, contactId, SchoolOffice, report.Int("StudentID"), "Comment on " + report.Str("DocumentName"), body.Str("Comments"), report.Int("ID"));
            return Results.Ok();
        });

        // Marks the contact's messages read: conversations/3,7,9/true
        app.MapPost("api/v1/person/{contactId:int}/conversations/{messageIds}/{isRead}", (HttpContext context, int contactId, string messageIds, string isRead) =>
        {
            Api.Contact(context, contactId);
            var ids = StudentRoutes.Ids(messageIds).ToHashSet();
            foreach (var message in Api.Data(context).Rows("Messages").Where(m => m.Int("ContactID") == contactId && ids.Contains(m.Int("MessageID"))))
                message["IsRead"] = bool.Parse(isRead);
            return Results.Ok();
        });

        // A member of staff's photo ("" when there is none).
        app.MapGet("api/v1/person/rawphoto/{personId:int}", (HttpContext context, int personId) =>
        {
            var photo = Api.Data(context).Find("Staff", "StaffID", personId)?.Str("Photo");
            return Json.AnswerString(photo == null ? "" : Files.DataUrl(photo));
        });

        app.MapGet("api/v1/person/{contactId:int}/messages/{messageId:int}/attachments/{attachmentId:int}", (HttpContext context, int contactId, int messageId, int attachmentId) =>
        {
            Api.Contact(context, contactId);
            // The app asks with message 0: the attachment is then found among all the contact's messages.
            var message = Api.Data(context).Rows("Messages").FirstOrDefault(m => (messageId == 0 ? m.Array("Attachments").Any(a => a.Int("AttachmentID") == attachmentId) : m.Int("MessageID") == messageId)
                && m.Int("ContactID") == contactId) ?? throw new HttpError(404, "No message " + messageId);
            var attachment = message.Array("Attachments").FirstOrDefault(a => a.Int("AttachmentID") == attachmentId) ?? throw new HttpError(404, "No attachment " + attachmentId);
            return Json.AnswerString(Files.DataUrl(attachment.Str("File")));
        });
    }

    private static JsonObject Attachment(JsonObject message, JsonObject attachment) =>
        Json.Obj(("MessageID", message.Int("MessageID")), ("AttachmentID", attachment.Int("AttachmentID")), ("FileName", attachment.Str("FileName")));

    private static int Recipient(HttpContext context, int staffId)
    {
        var id = staffId <= 0 ? SchoolOffice : staffId;
        Api.Data(context).Get("Staff", "StaffID", id);
        return id;
    }

    private static JsonObject Report(HttpContext context, int reportId)
    {
        var report = Api.Data(context).Get("Reports", "ID", reportId);
        Api.Student(context, report.Int("StudentID"));
        return report;
    }

    private static void AddSent(HttpContext context, int contactId, int staffId, int studentId, string subject, string text, int? reportId)
    {
        if (string.IsNullOrWhiteSpace(text)) throw new HttpError(400, "The message is empty");
        var data = Api.Data(context);
        data.Add("Messages", Json.Obj(("MessageID", data.NextId("Messages", "MessageID")), ("ContactID", contactId), ("StaffID", staffId), ("StudentID", studentId),
            ("MessageDate", Json.Format(data.Now)), ("Subject", subject), ("Message", text), ("Mode", 1), ("IsRead", true),
            ("ReportID", reportId), ("IsSchoolMessage", false), ("Attachments", new JsonArray())));
    }
}
