// Part of the stand-in school server (see Program.cs): parents' evenings — the evenings for a
// child's year group, each teacher's time slots, booking, cancelling and quick booking.

using System.Text.Json.Nodes;

namespace SchoolServer.Routes;

public static class ParentsEveningRoutes
{
    public static void Map(WebApplication app)
    {
        app.MapGet("api/v1/parentsevening/qualedor/findParentsEvenings/{studentId:int}", (HttpContext context, int studentId) =>
        {
            var yearGroup = Api.Student(context, studentId).Int("YearGroupID");
            return Json.Answer(Json.TableContainer(Api.Data(context).Rows("ParentsEvenings").Where(e => SchoolRoutes.ForYearGroup(e, yearGroup))
                .OrderByDescending(e => e.Date("StartDate")).Select(e => (JsonNode)Evening(context, e, studentId))));
        });

        // The child's appointments at the evening, the teachers still to book, and the evening itself (Table2).
        app.MapGet("api/v1/parentsevening/qualedor/findAppointments/{eveningId:int}/{studentId:int}/{contactId:int}", (HttpContext context, int eveningId, int studentId, int contactId) =>
        {
            Api.Student(context, studentId);
            Api.Contact(context, contactId);
            var data = Api.Data(context);
            var evening = data.Get("ParentsEvenings", "ParentsEveningID", eveningId);
            var booked = Appointments(data, eveningId).Where(a => a.Int("StudentID") == studentId).OrderBy(a => a.Date("AppointmentDate")).ToList();
            var appointments = booked.Select(a => (JsonNode)Json.Obj(("ParentsEveningAppointmentID", a.Int("ParentsEveningAppointmentID")),
                ("EmployeeID", a.Int("StaffID")), ("EmployeeName", data.Get("Staff", "StaffID", a.Int("StaffID")).Str("Name")), ("Description", a.Str("Description")),
                ("Location", Table(evening, a.Int("StaffID"))?.Str("Location") ?? ""), ("AppointmentDate", a.Str("AppointmentDate"))));
            var outstanding = TeachersOf(data, evening, studentId).Where(t => booked.All(a => a.Int("StaffID") != t.Staff.Int("StaffID")))
                .Select(t => (JsonNode)Json.Obj(("IsOutstanding", true), ("EmployeeID", t.Staff.Int("StaffID")), ("EmployeeName", t.Staff.Str("Name")),
                    ("CollectionID", t.Class.Int("CollectionID")), ("SubjectDescription", t.Subject.Str("SubjectName"))));
            return Json.Answer(Json.Obj(("Appointments", appointments.ToJsonArray()), ("OutstandingAppointments", outstanding.ToJsonArray()),
                ("Table2", new JsonArray(Evening(context, evening, studentId)))));
        });

        // A teacher's slots: booked when anybody has that time with the teacher.
        app.MapGet("api/v1/parentsevening/qualedor/findTimeSlots/{eveningId:int}/{employeeId:int}/{contactId:int}", (HttpContext context, int eveningId, int employeeId, int contactId) =>
        {
            Api.Contact(context, contactId);
            var data = Api.Data(context);
            var evening = data.Get("ParentsEvenings", "ParentsEveningID", eveningId);
            if (Table(evening, employeeId) == null) throw new HttpError(404, $"Staff {employeeId} is not at this evening");
            var taken = Appointments(data, eveningId).Where(a => a.Int("StaffID") == employeeId).Select(a => a.Date("AppointmentDate")).ToHashSet();
            var open = IsOpen(data, evening);
            return Json.Answer(Json.TableContainer(Slots(evening).Select(slot => (JsonNode)Json.Obj(("AppointmentDate", Json.Format(slot)), ("EmployeeID", employeeId),
                ("Description", data.Get("Staff", "StaffID", employeeId).Str("Name")), ("IsAvailable", open && !taken.Contains(slot)), ("IsBooked", taken.Contains(slot)),
                ("AppointmentDateFormatted", slot.ToString("HH:mm"))))));
        });

        app.MapPost("api/v1/parentsevening/qualedor/bookTimeSlot", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            Book(context, body);
            return Results.Ok();
        });

        app.MapPost("api/v1/parentsevening/qualedor/deleteTimeSlot", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var data = Api.Data(context);
            var appointment = data.Get("ParentsEveningAppointments", "ParentsEveningAppointmentID", int.Parse(body.Str("parentsEveningAppointmentID")));
            Api.Student(context, appointment.Int("StudentID"));
            if (!IsOpen(data, data.Get("ParentsEvenings", "ParentsEveningID", appointment.Int("ParentsEveningID"))))
                throw new HttpError(409, "Booking for this evening has closed");
            data.Table("ParentsEveningAppointments").Remove(appointment);
            return Results.Ok();
        });

        // Quick booking: for each teacher still to book, the first free slot from the start time,
        // a slot apart from the child's other appointments (teachers with no free slot are left out).
        app.MapGet("api/v1/parentsevening/qualedor/autoBookFindSlots/{eveningId:int}/{studentId:int}/{contactId:int}/{startTime}",
            (HttpContext context, int eveningId, int studentId, int contactId, string startTime) =>
        {
            Api.Student(context, studentId);
            Api.Contact(context, contactId);
            var data = Api.Data(context);
            var evening = data.Get("ParentsEvenings", "ParentsEveningID", eveningId);
            var parts = startTime.Split('_');
            var from = evening.Date("StartDate").Date.AddHours(int.Parse(parts[0])).AddMinutes(int.Parse(parts[1]));
            var appointments = Appointments(data, eveningId).ToList();
            var childTimes = appointments.Where(a => a.Int("StudentID") == studentId).Select(a => a.Date("AppointmentDate")).ToHashSet();
            var result = new List<JsonNode>();
            foreach (var t in TeachersOf(data, evening, studentId).Where(t => !appointments.Any(a => a.Int("StudentID") == studentId && a.Int("StaffID") == t.Staff.Int("StaffID"))))
            {
                var taken = appointments.Where(a => a.Int("StaffID") == t.Staff.Int("StaffID")).Select(a => a.Date("AppointmentDate")).ToHashSet();
                var slot = Slots(evening).Where(s => s >= from && !taken.Contains(s) && !childTimes.Contains(s))
                    .Cast<DateTime?>().FirstOrDefault(s => !childTimes.Contains(s!.Value.AddMinutes(-evening.Int("SlotMinutes"))) && !childTimes.Contains(s.Value.AddMinutes(evening.Int("SlotMinutes"))));
                if (slot == null) continue;
                childTimes.Add(slot.Value);
                result.Add(Json.Obj(("AppointmentDate", Json.Format(slot.Value)), ("EmployeeID", t.Staff.Int("StaffID")),
                    ("EmployeeName", t.Staff.Str("Name")), ("TeacherName", t.Staff.Str("Name")), ("SubjectID", t.Subject.Int("SubjectID")),
                    ("SubjectName", t.Subject.Str("SubjectName")), ("Description", t.Subject.Str("SubjectName")), ("IsAvailable", IsOpen(data, evening)), ("IsSelected", IsOpen(data, evening))));
            }
            return Json.AnswerList(result);
        });

        app.MapPost("api/v1/parentsevening/qualedor/autoBookSaveTimeSlots", async (HttpContext context) =>
        {
            var body = await Json.ReadBody(context) as JsonArray ?? throw new HttpError(400, "A list of bookings is needed");
            foreach (var request in body.OfType<JsonObject>()) Book(context, request);
            return Results.Ok();
        });

        // The same three reads under the spelling ParentsEveningManager uses answer the same (routes match without case).
    }

    private static void Book(HttpContext context, JsonObject request)
    {
        var data = Api.Data(context);
        var studentId = request.Int("studentID");
        Api.Student(context, studentId);
        Api.Contact(context, request.Int("contactID"));
        var evening = data.Get("ParentsEvenings", "ParentsEveningID", request.Int("parentsEveningID"));
        var staffId = request.Int("employeeID");
        var when = request.Date("appointmentDate");
        if (!IsOpen(data, evening)) throw new HttpError(409, "Booking for this evening has closed");
        if (Table(evening, staffId) == null || !Slots(evening).Contains(when)) throw new HttpError(400, "There is no such slot");
        var appointments = Appointments(data, evening.Int("ParentsEveningID")).ToList();
        if (appointments.Any(a => a.Int("StaffID") == staffId && a.Date("AppointmentDate") == when)) throw new HttpError(409, "That slot has just been taken");
        if (appointments.Any(a => a.Int("StudentID") == studentId && a.Int("StaffID") == staffId)) throw new HttpError(409, "This teacher is already booked for the child");
        if (appointments.Any(a => a.Int("StudentID") == studentId && a.Date("AppointmentDate") == when)) throw new HttpError(409, "The child already has an appointment at that time");
        data.Add("ParentsEveningAppointments", Json.Obj(("ParentsEveningAppointmentID", data.NextId("ParentsEveningAppointments", "ParentsEveningAppointmentID")),
            ("ParentsEveningID", evening.Int("ParentsEveningID")), ("StaffID", staffId), ("StudentID", studentId), ("ContactID", request.Int("contactID")),
            ("SubjectID", request.Int("subjectID")), ("AppointmentDate", Json.Format(when)), ("Description", request.Str("description"))));
    }

    private static IEnumerable<JsonObject> Appointments(SchoolData data, int eveningId) =>
        data.Rows("ParentsEveningAppointments").Where(a => a.Int("ParentsEveningID") == eveningId);

    private static JsonObject? Table(JsonObject evening, int staffId) => evening.Array("Teachers").OfType<JsonObject>().FirstOrDefault(t => t.Int("StaffID") == staffId);

    private static bool IsOpen(SchoolData data, JsonObject evening) => !evening.Bool("IsViewOnly") && data.Now <= evening.Date("BookingDeadline");

    private static IEnumerable<DateTime> Slots(JsonObject evening)
    {
        for (var slot = evening.Date("StartDate"); slot < evening.Date("EndDate"); slot = slot.AddMinutes(evening.Int("SlotMinutes")))
            yield return slot;
    }

    /// <summary>The child's teachers who are at the evening, with the class they teach the child.</summary>
    private static IEnumerable<(JsonObject Staff, JsonObject Class, JsonObject Subject)> TeachersOf(SchoolData data, JsonObject evening, int studentId) =>
        data.Rows("Classes").Where(c => c.Ints("Students").Contains(studentId) && Table(evening, c.Int("StaffID")) != null)
            .GroupBy(c => c.Int("StaffID")).Select(g => g.First())
            .Select(c => (data.Get("Staff", "StaffID", c.Int("StaffID")), c, StudentRoutes.Subject(data, c.Int("SubjectID"))));

    private static JsonObject Evening(HttpContext context, JsonObject evening, int studentId)
    {
        var data = Api.Data(context);
        var deadline = evening.Date("BookingDeadline");
        var booked = Appointments(data, evening.Int("ParentsEveningID")).Count(a => a.Int("StudentID") == studentId);
        var status = evening.Bool("IsViewOnly") ? "View only" : data.Now > deadline ? "Booking closed" : booked > 0 ? $"{booked} booked" : "Booking open";
        return Json.Obj(("ParentsEveningID", evening.Int("ParentsEveningID")), ("EventName", evening.Str("EventName")), ("EventDescription", evening.Str("EventDescription")),
            ("StartDate", evening.Str("StartDate")), ("EndDate", evening.Str("EndDate")), ("BookingDeadline", Json.Format(deadline)),
            ("BookingDeadlineFormatted", deadline.ToString("ddd d MMM yyyy HH:mm")), ("IsDeadlinePassed", data.Now > deadline),
            ("IsViewOnly", evening.Bool("IsViewOnly") || data.Now > deadline), ("StatusText", status));
    }
}
