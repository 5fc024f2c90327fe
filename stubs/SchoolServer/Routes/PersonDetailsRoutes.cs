// Part of the stand-in school server (see Program.cs): the data collection forms — a child's and a
// contact's details, other contacts, extra (user defined) fields and consent documents.

using System.Text;
using System.Text.Json.Nodes;

namespace SchoolServer.Routes;

public static class PersonDetailsRoutes
{
    private static readonly string[] Lists = { "Languages", "Telephones", "Emails", "Addresses" };

    public static void Map(WebApplication app)
    {
        // A contact's details as a contact of the child (relationship and priority included).
        app.MapGet("api/v1/qualedor/personDetails/contact/{studentId:int}/{contactId:int}", (HttpContext context, int studentId, int contactId) =>
        {
            Api.Student(context, studentId);
            var link = Link(context, studentId, contactId);
            var details = Details(context, contactId);
            details["StudentRelationTypeId"] = link.Int("RelationTypeID");
            details["ContactPriority"] = link.Int("ContactPriority");
            details["IsOtherContact"] = !Api.Contacts(context).Any(c => c.Int("UserID") == contactId);
            details["StudentId"] = studentId;
            details["StudentContactID"] = link.Int("StudentContactID");
            return Json.Answer(details);
        });

        // The child's own details.
        app.MapGet("api/v1/qualedor/personDetails/{studentId:int}/{contactId:int}", (HttpContext context, int studentId, int contactId) =>
        {
            Api.Student(context, studentId);
            Api.Contact(context, contactId);
            var details = Details(context, studentId);
            details["StudentId"] = studentId;
            details["StudentContactID"] = 0;
            details["IsOtherContact"] = false;
            return Json.Answer(details);
        });

        // Saves a form: the details come as Base64 of their JSON. New entries (no ID yet) wait for the school's approval.
        app.MapPost("api/v1/qualedor/personDetails/saveV2", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            Api.Contact(context, body.Int("AmendingUser"));
            var saved = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(body.Str("PersonDetails"))), SchoolData.NodeOptions)!.AsObject();
            var data = Api.Data(context);
            var studentId = saved.Int("StudentId");
            Api.Student(context, studentId);

            // The app's forms carry the signed-in contact's id as StudentContactID (the child's own
            // form too, told apart by its StudentAdditionalDetails); the contact read gives the link's id.
            int personId;
            if (saved.Int("StudentContactID") > 0 && saved["StudentAdditionalDetails"] is not JsonObject)
            {
                var link = data.Find("StudentContacts", "StudentContactID", saved.Int("StudentContactID"))
                    ?? data.Rows("StudentContacts").FirstOrDefault(l => l.Int("StudentID") == studentId && l.Int("ContactId") == saved.Int("StudentContactID"))
                    ?? throw new HttpError(404, $"No StudentContacts row with StudentContactID {saved.Int("StudentContactID")}");
                if (link.Int("StudentID") != studentId) throw new HttpError(400, "The contact is not this child's");
                personId = link.Int("ContactId");
                if (saved["StudentRelationTypeId"] != null) link["RelationTypeID"] = saved.Int("StudentRelationTypeId");
                if (saved["ContactPriority"] != null) link["ContactPriority"] = saved.Int("ContactPriority");
            }
            else if (saved.Bool("IsOtherContact"))
            {
                // A new additional contact from the admission form: a new person, linked to the child last.
                personId = data.NextId("PersonDetails", "PersonID");
                data.Add("PersonDetails", Json.Obj(("PersonID", personId), ("Person", new JsonObject())));
                data.Add("StudentContacts", Json.Obj(("StudentContactID", data.NextId("StudentContacts", "StudentContactID")), ("StudentID", studentId), ("ContactId", personId),
                    ("ContactPriority", data.Rows("StudentContacts").Where(l => l.Int("StudentID") == studentId).Select(l => l.Int("ContactPriority")).DefaultIfEmpty(0).Max() + 1),
                    ("RelationTypeID", saved.Int("StudentRelationTypeId"))));
            }
            else
            {
                personId = studentId;
            }

            var row = data.Get("PersonDetails", "PersonID", personId);
            if (saved["Person"] is JsonObject person)
            {
                var stored = row["Person"]!.AsObject();
                foreach (var name in new[] { "FirstName", "MiddleName", "LastName", "PreferredFirstName", "PreferredLastName", "FormerLastName", "Honours", "Salutation", "DateOfBirth", "PrefixID", "FormsOfWrittenContactID" })
                    if (person.ContainsKey(name)) stored[name] = person[name]?.DeepClone();
                stored["FullName"] = $"{stored.Str("FirstName")} {stored.Str("LastName")}";
                var contact = data.Find("Contacts", "UserID", personId);
                if (contact != null)
                {
                    contact["FirstName"] = stored.Str("FirstName");
                    contact["LastName"] = stored.Str("LastName");
                }
            }
            if (personId == studentId && saved["StudentAdditionalDetails"] is JsonObject additional)
                row["StudentAdditionalDetails"] = additional.DeepClone();
            if (saved.ContainsKey("MemberOfArmedForces")) row["MemberOfArmedForces"] = saved.Bool("MemberOfArmedForces");

            foreach (var list in Lists)
            {
                if (saved[list] is not JsonArray items) continue;
                var kept = new JsonArray();
                foreach (var item in items.OfType<JsonObject>())
                {
                    var copy = item.Copy();
                    if (copy.Int("ID") <= 0) copy["IsPendingApproval"] = true;
                    if (list != "Emails") copy["PersonID"] = personId;
                    kept.Add(copy);
                }
                row[list] = kept;
            }
            // The admission form sent (the child's section: status 1, the contact's: status 2) awaits the school's approval.
            if (saved.Bool("IsSourceAdmissionForm") && !saved.Bool("IsOtherContact") && data.Student(studentId)["AdmissionFormSubmitStatuses"] is JsonArray { Count: > 2 } statuses)
                statuses[personId == studentId ? 1 : 2] = 1;
            return Results.Ok();
        });

        // The child's contacts other than the signed-in one, by priority.
        app.MapGet("api/v1/qualedor/personDetails/getothercontacts/{studentId:int}/{contactId:int}", (HttpContext context, int studentId, int contactId) =>
        {
            Api.Student(context, studentId);
            Api.Contact(context, contactId);
            var data = Api.Data(context);
            return Json.AnswerList(data.Rows("StudentContacts").Where(l => l.Int("StudentID") == studentId && l.Int("ContactId") != contactId)
                .OrderBy(l => l.Int("ContactPriority"))
                .Select(l =>
                {
                    var person = data.Get("PersonDetails", "PersonID", l.Int("ContactId"))["Person"]!;
                    return (JsonNode)Json.Obj(("StudentContactID", l.Int("StudentContactID")), ("ContactPriority", l.Int("ContactPriority")), ("ContactId", l.Int("ContactId")),
                        ("LegalFullName", $"{person.Str("FirstName")} {person.Str("LastName")}"), ("RelationTypeID", l.Int("RelationTypeID")),
                        ("RelationTypeDescription", Relation(data, l.Int("RelationTypeID"))));
                }));
        });

        // Extra fields of the child ({studentId}) or of the contact (the word "null" in its place).
        app.MapGet("api/v1/qualedor/personDetails/{contactId:int}/{studentId}/userdefinedfields/{isAdmission}", (HttpContext context, int contactId, string studentId, string isAdmission) =>
        {
            Api.Contact(context, contactId);
            var forStudent = studentId != "null";
            var personId = forStudent ? int.Parse(studentId) : contactId;
            if (forStudent) Api.Student(context, personId);
            var data = Api.Data(context);
            return Json.AnswerList(data.Rows("UserDefinedFields").Where(f => f.Bool("ForStudent") == forStudent).Select(f =>
            {
                var row = f.Without("ForStudent");
                row["Value"] = data.Rows("UserDefinedFieldValues").FirstOrDefault(v => v.Int("UdfInstanceId") == f.Int("UdfInstanceId") && v.Int("PersonID") == personId)?.Str("Value") ?? "";
                row["HasError"] = false;
                return (JsonNode)row;
            }));
        });

        app.MapPost("api/v1/qualedor/personDetails/savepersonudfsV2", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            Api.Contact(context, body.Int("UserID"));
            var personId = body.Int("PersonId");
            if (body.Bool("IsStudent")) Api.Student(context, personId); else Api.Contact(context, personId);
            var data = Api.Data(context);
            foreach (var field in body.Array("Fields").OfType<JsonObject>())
            {
                data.Get("UserDefinedFields", "UdfInstanceId", field.Int("UdfInstanceId"));
                var value = data.Rows("UserDefinedFieldValues").FirstOrDefault(v => v.Int("UdfInstanceId") == field.Int("UdfInstanceId") && v.Int("PersonID") == personId)
                    ?? data.Add("UserDefinedFieldValues", Json.Obj(("UdfInstanceId", field.Int("UdfInstanceId")), ("PersonID", personId)));
                value["Value"] = field.Str("Value");
            }
            return Results.Ok();
        });

        app.MapGet("api/v1/qualedor/personDetails/consentDocuments", (HttpContext context) =>
            Json.AnswerList(Api.Data(context).Rows("ConsentDocuments").Where(d => d.Bool("IsActive")).Select(d =>
            {
                var row = d.Without("File");
                row["DocumentData"] = Convert.ToBase64String(Files.Read(d.Str("File")));
                return (JsonNode)row;
            })));

        app.MapGet("api/v1/qualedor/personDetails/getUserConsent/{contactId:int}", (HttpContext context, int contactId) =>
        {
            Api.Contact(context, contactId);
            return Json.Answer(UserConsent(Api.Data(context), contactId).Array("DocumentIDs").DeepClone());
        });

        // Records the contact's agreement to documents ("1,2").
        app.MapPost("api/v1/qualedor/personDetails/saveUserConsent", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var contactId = body.Int("PersonID");
            Api.Contact(context, contactId);
            var data = Api.Data(context);
            var agreed = UserConsent(data, contactId).Array("DocumentIDs");
            foreach (var id in StudentRoutes.Ids(body.Str("DocumentIDs")))
            {
                data.Get("ConsentDocuments", "DocumentID", id);
                if (!agreed.Any(n => n!.GetValue<int>() == id)) agreed.Add(id);
            }
            return Results.Ok();
        });
    }

    /// <summary>The link between a child and one of its contacts; 403 when the contact is not the child's.</summary>
    private static JsonObject Link(HttpContext context, int studentId, int contactId) =>
        Api.Data(context).Rows("StudentContacts").FirstOrDefault(l => l.Int("StudentID") == studentId && l.Int("ContactId") == contactId)
        ?? throw new HttpError(403, $"{contactId} is not a contact of {studentId}");

    private static JsonObject Details(HttpContext context, int personId)
    {
        var row = Api.Data(context).Get("PersonDetails", "PersonID", personId).Without("PersonID");
        row["IsSourceAdmissionForm"] = false;
        foreach (var list in Lists) row[list + "Visible"] = true;
        return row;
    }

    private static string Relation(SchoolData data, int relationTypeId) =>
        data.Root["Lookups"]!["RelationTypes"]!.AsArray().FirstOrDefault(r => r.Int("RelationTypeID") == relationTypeId)?.Str("RelationTypeDescription") ?? "";

    private static JsonObject UserConsent(SchoolData data, int contactId) =>
        data.Find("UserConsents", "PersonID", contactId) ?? data.Add("UserConsents", Json.Obj(("PersonID", contactId), ("DocumentIDs", new JsonArray())));
}
