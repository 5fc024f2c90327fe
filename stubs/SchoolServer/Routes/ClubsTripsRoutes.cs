// Part of the stand-in school server (see Program.cs): clubs, trips and wraparound care — places,
// waiting lists, basket reservations, enrolment, session booking and preferences.

using System.Globalization;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace SchoolServer.Routes;

public static class ClubsTripsRoutes
{
    private const string Route = "api/v1/qualedor/clubsandtrips/";
    private static readonly DateTime SessionEpoch = new(2026, 1, 1);

    public static void Map(WebApplication app)
    {
        // Clubs of the kind (1 clubs, 2 trips, 3 wraparound care) open to the child's year group that the child is not in or waiting for.
        app.MapGet(Route + "Available/{studentId:int}/{groupType:int}", (HttpContext context, int studentId, int groupType) =>
        {
            var student = Api.Student(context, studentId);
            var data = Api.Data(context);
            return Json.Answer(Json.TableContainer(Clubs(data, groupType, student).Where(c => Status(data, c, studentId) == null)
                .Select(c => (JsonNode)Available(data, c, studentId))));
        });

        app.MapGet(Route + "WaitingList/{studentId:int}/{groupType:int}", (HttpContext context, int studentId, int groupType) =>
        {
            var student = Api.Student(context, studentId);
            var data = Api.Data(context);
            return Json.Answer(Json.TableContainer(Clubs(data, groupType, student).Where(c => Status(data, c, studentId) == "Waiting")
                .Select(c => (JsonNode)Available(data, c, studentId))));
        });

        app.MapGet(Route + "Enrolled/{studentId:int}/{groupType:int}", (HttpContext context, int studentId, int groupType) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            return Json.Answer(Json.TableContainer(data.Rows("Clubs").Where(c => c.Int("GroupType") == groupType && Status(data, c, studentId) == "Enrolled")
                .Select(c =>
                {
                    var member = Member(data, c, studentId)!;
                    var order = member.Int("OrderID") > 0 ? data.Find("Orders", "OrderID", member.Int("OrderID")) : null;
                    var line = order?.Array("Items").OfType<JsonObject>().FirstOrDefault(i => i.Int("ProductID") == c.Int("AttachedProductID"));
                    var next = Sessions(data, c).Select(s => s.Date).Where(d => d >= data.Today).Cast<DateTime?>().FirstOrDefault();
                    return (JsonNode)Json.Obj(("ClubID", c.Int("ClubID")), ("ClubName", c.Str("ClubName")), ("Teacher", Staff(data, c).Str("Name")),
                        ("NextSession", next == null ? null : Json.Format(next.Value.Add(Time(c)))), ("StartTime", Json.Format(c.Date("StartDate").Add(Time(c)))),
                        ("SessionLength", c.Int("SessionLength")), ("Room", c.Str("Room")), ("Cost", c.Dec("Cost")), ("ContactTeacher", c.Int("StaffID")),
                        ("DayOfTheWeek", string.Join(", ", c.Array("Days").Select(d => d!.GetValue<string>()))), ("StartDate", Json.Format(c.Date("StartDate"))),
                        ("EndDate", Json.Format(c.Date("EndDate"))), ("Price", Price(c)), ("DefaultCost", c.Dec("Cost")), ("IsTrip", c.Int("GroupType") == 2),
                        ("IsOutstandingDeposit", PaymentRoutes.HasUnpaidInstalments(data, c.Int("ClubID"), studentId)), ("OrderID", order?.Int("OrderID")),
                        ("OrderItemDescription", line?.Str("OrderItemDescription")), ("OrderItemPrice", line == null ? null : (JsonNode)line.Dec("OrderItemPrice")),
                        ("VariablePriceMin", c.Dec("VariablePriceMin")));
                })));
        });

        app.MapGet(Route + "AddToClubWaitingList/{clubId:int}/{studentId:int}/{contactId:int}", (HttpContext context, int clubId, int studentId, int contactId) =>
        {
            Api.Student(context, studentId);
            Api.Contact(context, contactId);
            var data = Api.Data(context);
            var club = data.Get("Clubs", "ClubID", clubId);
            if (!club.Bool("IsWaitingListEnabled") || Status(data, club, studentId) != null) return Json.Answer(false);
            data.Add("ClubMembers", Json.Obj(("ClubID", clubId), ("StudentID", studentId), ("Status", "Waiting"), ("Date", Json.Format(data.Now)), ("ContactID", contactId)));
            return Json.Answer(true);
        });

        app.MapGet(Route + "RemoveFromClubWaitingList/{clubId:int}/{studentId:int}", (HttpContext context, int clubId, int studentId) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var member = Member(data, data.Get("Clubs", "ClubID", clubId), studentId);
            if (member == null || member.Str("Status") != "Waiting") throw new HttpError(404, "The child is not on the waiting list");
            data.Table("ClubMembers").Remove(member);
            return Results.Ok();
        });

        app.MapGet(Route + "GetClubDetail/{clubId:int}/{contactId:int}/{studentId:int}", (HttpContext context, int clubId, int contactId, int studentId, bool? shouldDownloadAttachmentData) =>
        {
            var contact = Api.Contact(context, contactId);
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var club = data.Get("Clubs", "ClubID", clubId);
            var preference = data.Rows("ClubPreferences").FirstOrDefault(p => p.Int("ClubID") == clubId && p.Int("StudentID") == studentId);
            return Json.Answer(Json.Obj(
                ("ClubInformation", new JsonArray(Information(data, club))),
                ("StudentList", contact.Ints("Students").Select(id => (JsonNode)UserRoutes.StudentDto(data, data.Student(id), false)).ToJsonArray()),
                ("ClubAttachmentList", club.Array("Attachments").OfType<JsonObject>().Select(a => (JsonNode)Json.Obj(("ClubAttachmentID", a.Int("ClubAttachmentID")),
                    ("ClubID", clubId), ("FileName", a.Str("FileName")),
                    ("FileData", shouldDownloadAttachmentData == true ? Convert.ToBase64String(Files.Read(a.Str("File"))) : null))).ToJsonArray()),
                ("ClubInstalments", club.Array("Instalments").OfType<JsonObject>().Select(i => { var row = i.Copy(); row["ClubID"] = clubId; return (JsonNode)row; }).ToJsonArray()),
                ("StudentClubSchedule", Schedule(data, club, studentId).ToJsonArray()),
                ("StudentClubPreferences", preference == null ? new JsonArray() : new JsonArray(preference.Copy())),
                ("ClubCharges", club.Array("Charges").OfType<JsonObject>().Select(ch => (JsonNode)Json.Obj(("ClubChargeID", ch.Int("ClubChargeID")), ("ClubID", clubId),
                    ("ChargeCode", ch.Str("ChargeCode")), ("ChargeName", ch.Str("ChargeName")), ("ChargeNameDescription", ch.Str("ChargeNameDescription")),
                    ("Cost", ch.Dec("Cost")), ("IsDefault", ch.Bool("IsDefault")), ("IsActive", true), ("InUse", true), ("IsForParents", true))).ToJsonArray())));
        });

        // Holds a place while the parent pays: "true" when a place is held for the child.
        app.MapGet(Route + "CheckAndPlaceClubBasketReservation/{clubId:int}/{studentId:int}/{contactId:int}", (HttpContext context, int clubId, int studentId, int contactId) =>
        {
            Api.Student(context, studentId);
            Api.Contact(context, contactId);
            var data = Api.Data(context);
            var club = data.Get("Clubs", "ClubID", clubId);
            if (Status(data, club, studentId) == "Enrolled") return Json.AnswerRaw("false");
            var own = ActiveReservations(data).FirstOrDefault(r => r.Int("ClubID") == clubId && r.Int("StudentID") == studentId);
            if (own == null && SpacesLeft(data, club) <= 0) return Json.AnswerRaw("false");
            var minutes = int.Parse(Api.School(context)["Configuration"]!.Str(club.Int("GroupType") == 2 ? "QUALEDORTripsBasketReservationDuration" : "QUALEDORClubBasketReservationDuration"));
            own ??= data.Add("ClubReservations", Json.Obj(("BasketClubReservationID", data.NextId("ClubReservations", "BasketClubReservationID")),
                ("ClubID", clubId), ("StudentID", studentId), ("ContactID", contactId)));
            own["ReservationExpires"] = Json.Format(data.Now.AddMinutes(minutes));
            return Json.AnswerRaw("true");
        });

        app.MapGet(Route + "GetClubBasketReservation/{contactId:int}", (HttpContext context, int contactId) =>
        {
            Api.Contact(context, contactId);
            var data = Api.Data(context);
            return Json.Answer(Json.Obj(("BasketReservations", ActiveReservations(data).Where(r => r.Int("ContactID") == contactId).Select(r =>
            {
                var club = data.Get("Clubs", "ClubID", r.Int("ClubID"));
                var student = data.Student(r.Int("StudentID"));
                return (JsonNode)Json.Obj(("BasketClubReservationID", r.Int("BasketClubReservationID")), ("ClubID", club.Int("ClubID")), ("ClubName", club.Str("ClubName")),
                    ("StudentID", student.Int("ID")), ("StudentName", $"{student.Str("FirstName")} {student.Str("LastName")}"), ("ReservationExpires", r.Str("ReservationExpires")),
                    ("Cost", club.Dec("Cost")), ("RemainingDuration", (int)Math.Max(0, (r.Date("ReservationExpires") - data.Now).TotalSeconds)),
                    ("IsOfflinePaymentEnabled", club.Bool("IsOfflinePaymentEnabled")), ("Deposit", club.Dec("Deposit")), ("ProductID", club.Int("AttachedProductID")));
            }).ToJsonArray())));
        });

        app.MapGet(Route + "RemoveClubBasketReservation/{reservationId:int}", (HttpContext context, int reservationId) =>
        {
            var data = Api.Data(context);
            var reservation = data.Get("ClubReservations", "BasketClubReservationID", reservationId);
            Api.Contact(context, reservation.Int("ContactID"));
            data.Table("ClubReservations").Remove(reservation);
            return Results.Ok();
        });

        // Enrols the child in a club that costs nothing, or that charges its sessions to a balance: "true" when enrolled.
        app.MapGet(Route + "CheckAndEnrolStudents/{clubId:int}/{studentId:int}/{contactId:int}", (HttpContext context, int clubId, int studentId, int contactId) =>
        {
            Api.Student(context, studentId);
            Api.Contact(context, contactId);
            var data = Api.Data(context);
            var club = data.Get("Clubs", "ClubID", clubId);
            if ((club.Dec("Cost") > 0 && club.Str("ChargeType") != "RunningBalance") || Status(data, club, studentId) == "Enrolled" || SpacesLeft(data, club) <= 0) return Json.AnswerRaw("false");
            Enrol(data, clubId, studentId, 0);
            return Json.AnswerRaw("true");
        });

        // Books and cancels wraparound sessions (given as XML); "false" and no change when a session can't be booked.
        app.MapPost(Route + "SaveStudentClubSchedules", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var data = Api.Data(context);
            var club = data.Get("Clubs", "ClubID", int.Parse(body.Str("ClubID")));
            var booked = Elements(body.Str("Preferences")).ToList();
            var removed = Elements(body.Str("RemovedPreferences")).ToList();
            foreach (var e in booked.Concat(removed)) Api.Student(context, (int)e.Attribute("StudentID")!);

            var sessions = Sessions(data, club).ToDictionary(s => s.Id, s => s.Date);
            var changes = new List<Action>();
            foreach (var e in booked)
            {
                var sessionId = (int)e.Attribute("ClubScheduleID")!;
                var studentId = (int)e.Attribute("StudentID")!;
                var chargeText = (string?)e.Attribute("ClubChargeID");
                var charge = string.IsNullOrEmpty(chargeText) ? DefaultCharge(club) : club.Array("Charges").OfType<JsonObject>().FirstOrDefault(c => c.Int("ClubChargeID") == int.Parse(chargeText));
                if (!sessions.TryGetValue(sessionId, out var date) || date < data.Today || charge == null || Booking(data, club, studentId, date) != null || BookedCount(data, club, date, studentId) >= club.Int("MembershipLimit"))
                    return Json.AnswerRaw("false");
                changes.Add(() =>
                {
                    data.Add("ClubSessionBookings", Json.Obj(("ClubID", club.Int("ClubID")), ("StudentID", studentId), ("Date", date.ToString("yyyy-MM-dd")), ("ClubChargeID", charge.Int("ClubChargeID"))));
                    data.Table("ClubSessionHolds").Remove(Hold(data, club, studentId, date));
                });
            }
            foreach (var e in removed)
            {
                var studentId = (int)e.Attribute("StudentID")!;
                if (!sessions.TryGetValue((int)e.Attribute("ClubScheduleID")!, out var date) || date <= data.Today) return Json.AnswerRaw("false");
                var booking = Booking(data, club, studentId, date);
                if (booking == null) return Json.AnswerRaw("false");
                changes.Add(() => data.Table("ClubSessionBookings").Remove(booking));
            }
            changes.ForEach(change => change());
            return Json.AnswerRaw("true");
        });

        // The days a child should come (for clubs booked by preference).
        app.MapPost(Route + "SaveStudentPreferences", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var studentId = body.Int("StudentID");
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var club = data.Get("Clubs", "ClubID", body.Int("ClubID"));
            var preference = data.Rows("ClubPreferences").FirstOrDefault(p => p.Int("ClubID") == club.Int("ClubID") && p.Int("StudentID") == studentId)
                ?? data.Add("ClubPreferences", Json.Obj(("ClubID", club.Int("ClubID")), ("StudentID", studentId)));
            preference["ModifiedBy"] = body.Int("ModifiedBy");
            preference["Preferences"] = body.Str("Preferences");
            foreach (var day in Enum.GetNames<DayOfWeek>()) preference[day] = false;
            foreach (var e in Elements(body.Str("Preferences")))
                preference[(string)e.Attribute("Dayname")!] = bool.Parse((string)e.Attribute("Value")!);
            return Results.Ok();
        });

        // Holds the listed wraparound sessions for the child while the parent tops up (for the club basket reservation time):
        // a held place is taken, but not booked or charged until SaveStudentClubSchedules books it.
        app.MapPost(Route + "WraparoundClubReservation", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var studentId = body.Int("UserID");
            Api.Student(context, studentId);
            Api.Contact(context, body.Int("ContactID"));
            var data = Api.Data(context);
            var until = Json.Format(data.Now.AddMinutes(int.Parse(Api.School(context)["Configuration"]!.Str("QUALEDORClubBasketReservationDuration"))));
            foreach (var sessionId in StudentRoutes.Ids(body.Str("ClubScheduleIDs")))
            {
                var club = data.Get("Clubs", "ClubID", sessionId / 100000);
                var session = Sessions(data, club).FirstOrDefault(s => s.Id == sessionId);
                if (session.Id == 0 || session.Date < data.Today) throw new HttpError(400, $"Session {sessionId} can't be booked");
                if (BookedCount(data, club, session.Date, studentId) >= club.Int("MembershipLimit")) throw new HttpError(409, $"Session {sessionId} is full");
                if (Booking(data, club, studentId, session.Date) == null)
                    (Hold(data, club, studentId, session.Date) ?? data.Add("ClubSessionHolds", Json.Obj(("ClubID", club.Int("ClubID")), ("StudentID", studentId),
                        ("Date", session.Date.ToString("yyyy-MM-dd")))))["HeldUntil"] = until;
            }
            return Results.Ok();
        });
    }

    // ---- helpers ---------------------------------------------------------------------------

    public static void Enrol(SchoolData data, int clubId, int studentId, int orderId)
    {
        var club = data.Get("Clubs", "ClubID", clubId);
        var member = Member(data, club, studentId);
        if (member == null) member = data.Add("ClubMembers", Json.Obj(("ClubID", clubId), ("StudentID", studentId)));
        member["Status"] = "Enrolled";
        member["Date"] = Json.Format(data.Now);
        if (orderId > 0) member["OrderID"] = orderId;
        foreach (var reservation in data.Rows("ClubReservations").Where(r => r.Int("ClubID") == clubId && r.Int("StudentID") == studentId).ToList())
            data.Table("ClubReservations").Remove(reservation);
    }

    public static IEnumerable<(int Id, DateTime Date)> Sessions(SchoolData data, JsonObject club)
    {
        var calendar = new SchoolCalendar(data);
        var days = club.Array("Days").Select(d => d!.GetValue<string>()).ToHashSet();
        for (var day = club.Date("StartDate"); day <= club.Date("EndDate"); day = day.AddDays(1))
            if (days.Contains(day.DayOfWeek.ToString()) && (club.Int("GroupType") == 2 || calendar.IsSchoolDay(day)))
                yield return (club.Int("ClubID") * 100000 + (day - SessionEpoch).Days, day);
    }

    public static JsonObject? Booking(SchoolData data, JsonObject club, int studentId, DateTime date) =>
        data.Rows("ClubSessionBookings").FirstOrDefault(b => b.Int("ClubID") == club.Int("ClubID") && b.Int("StudentID") == studentId && b.Date("Date") == date.Date);

    public static JsonObject? Charge(JsonObject club, int chargeId) => club.Array("Charges").OfType<JsonObject>().FirstOrDefault(c => c.Int("ClubChargeID") == chargeId);

    private static JsonObject? DefaultCharge(JsonObject club) =>
        club.Array("Charges").OfType<JsonObject>().FirstOrDefault(c => c.Bool("IsDefault")) ?? club.Array("Charges").OfType<JsonObject>().FirstOrDefault();

    /// <summary>The places taken on the day: bookings, and other children's holds (all holds when no child is given).</summary>
    private static int BookedCount(SchoolData data, JsonObject club, DateTime date, int exceptStudentId = 0) =>
        data.Rows("ClubSessionBookings").Count(b => b.Int("ClubID") == club.Int("ClubID") && b.Date("Date") == date.Date)
        + data.Rows("ClubSessionHolds").Count(h => h.Int("ClubID") == club.Int("ClubID") && h.Date("Date") == date.Date && h.Date("HeldUntil") > data.Now && h.Int("StudentID") != exceptStudentId);

    private static JsonObject? Hold(SchoolData data, JsonObject club, int studentId, DateTime date) =>
        data.Rows("ClubSessionHolds").FirstOrDefault(h => h.Int("ClubID") == club.Int("ClubID") && h.Int("StudentID") == studentId && h.Date("Date") == date.Date);

    public static IEnumerable<JsonObject> Clubs(SchoolData data, int groupType, JsonObject student) =>
        data.Rows("Clubs").Where(c => c.Int("GroupType") == groupType && SchoolRoutes.ForYearGroup(c, student.Int("YearGroupID")) && c.Date("EndDate") >= data.Today);

    private static JsonObject? Member(SchoolData data, JsonObject club, int studentId) =>
        data.Rows("ClubMembers").FirstOrDefault(m => m.Int("ClubID") == club.Int("ClubID") && m.Int("StudentID") == studentId);

    /// <summary>"Enrolled", "Waiting" or null.</summary>
    private static string? Status(SchoolData data, JsonObject club, int studentId) => Member(data, club, studentId)?.Str("Status");

    private static IEnumerable<JsonObject> ActiveReservations(SchoolData data) =>
        data.Rows("ClubReservations").Where(r => r.Date("ReservationExpires") > data.Now);

    private static int Enrolled(SchoolData data, JsonObject club) => data.Rows("ClubMembers").Count(m => m.Int("ClubID") == club.Int("ClubID") && m.Str("Status") == "Enrolled");

    private static int SpacesLeft(SchoolData data, JsonObject club) =>
        club.Int("MembershipLimit") - Enrolled(data, club) - ActiveReservations(data).Count(r => r.Int("ClubID") == club.Int("ClubID"));

    private static JsonObject Staff(SchoolData data, JsonObject club) => data.Get("Staff", "StaffID", club.Int("StaffID"));

    private static TimeSpan Time(JsonObject club) => TimeSpan.Parse(club.Str("StartTime"), CultureInfo.InvariantCulture);

    private static string Price(JsonObject club) => club.Str("ChargeType") switch
    {
        "Free" => "Free",
        "RunningBalance" => "RunningBalance",
        "Variable" => $"£{club.Dec("VariablePriceMin"):0.00} - £{club.Dec("Cost"):0.00}",
        "Instalment" => $"£{club.Dec("Cost"):0.00} (deposit £{club.Dec("Deposit"):0.00})",
        _ => $"£{club.Dec("Cost"):0.00}"
    };

    private static IEnumerable<XElement> Elements(string? xml) => string.IsNullOrWhiteSpace(xml) ? Enumerable.Empty<XElement>() : XElement.Parse(xml).Elements();

    private static JsonObject Available(SchoolData data, JsonObject club, int studentId)
    {
        var next = Sessions(data, club).Select(s => s.Date).Where(d => d >= data.Today).Cast<DateTime?>().FirstOrDefault();
        var spaces = SpacesLeft(data, club);
        return Json.Obj(("ClubID", club.Int("ClubID")), ("ClubName", club.Str("ClubName")), ("Teacher", Staff(data, club).Str("Name")),
            ("NextSession", next == null ? "" : next.Value.Add(Time(club)).ToString("ddd d MMM HH:mm")),
            ("DayOfTheWeek", string.Join(", ", club.Array("Days").Select(d => d!.GetValue<string>()))),
            ("StartTime", Json.Format(club.Date("StartDate").Add(Time(club)))), ("Duration", club.Int("SessionLength")), ("Cost", club.Dec("Cost")),
            ("SpacesAvailable", spaces > 0 ? $"{spaces} of {club.Int("MembershipLimit")}" : "Full"), ("ChargeType", club.Str("ChargeType")),
            ("IsTrip", club.Int("GroupType") == 2), ("IsPartPay", club.Bool("IsPartPay")), ("QUALEDORBuyingOption", club.Int("BuyingOption")),
            ("VariablePriceMin", club.Dec("VariablePriceMin")));
    }

    private static JsonObject Information(SchoolData data, JsonObject club)
    {
        var members = data.Rows("ClubMembers").Where(m => m.Int("ClubID") == club.Int("ClubID") && m.Str("Status") == "Enrolled" && m.Int("StudentID") > 0)
            .Select(m => m.Int("StudentID").ToString()).ToList();
        var next = Sessions(data, club).Select(s => s.Date).Where(d => d >= data.Today).Cast<DateTime?>().FirstOrDefault();
        var days = club.Array("Days").Select(d => (JsonNode)d!.GetValue<string>()).ToJsonArray();
        return Json.Obj(("CollectionID", club.Int("ClubID")), ("CollectionName", club.Str("ClubName")), ("CollectionDescription", club.Str("Description")),
            ("CollectionTypeName", club.Int("GroupType") switch { 1 => "Club", 2 => "Trip", _ => "Wraparound care" }),
            ("StartDate", Json.Format(club.Date("StartDate"))), ("EndDate", Json.Format(club.Date("EndDate"))), ("GroupIDs", string.Join(",", club.Ints("YearGroups"))),
            ("StaffID", club.Int("StaffID")), ("StaffName", Staff(data, club).Str("Name")), ("LocationID", 0), ("DayOfWeek", string.Join(", ", days.Select(d => d!.GetValue<string>()))),
            ("StartTime", Json.Format(club.Date("StartDate").Add(Time(club)))), ("SessionLength", club.Int("SessionLength")), ("Price", Price(club)), ("Cost", club.Dec("Cost")),
            ("MembershipLimit", club.Int("MembershipLimit")), ("ReservedSpaces", ActiveReservations(data).Count(r => r.Int("ClubID") == club.Int("ClubID"))),
            ("StudentCount", Enrolled(data, club)), ("StudentIDs", string.Join(",", members)), ("ActiveStudentIDs", string.Join(",", members)),
            ("IsOfflinePaymentEnabled", club.Bool("IsOfflinePaymentEnabled")), ("IsWaitingListEnabled", club.Bool("IsWaitingListEnabled")),
            ("NumberOfInstalments", club.Array("Instalments").Count), ("QUALEDORBuyingOption", club.Int("BuyingOption")),
            ("StudentCountInNextSession", next == null ? 0 : BookedCount(data, club, next.Value)), ("ClubScheduleDays", days), ("ClubSchedule", new JsonArray()),
            ("AttachedProductID", club.Int("AttachedProductID")), ("ConsentRequired", club.Bool("ConsentRequired")), ("ConsentMessage", club.Str("ConsentMessage")),
            ("IsPartPay", club.Bool("IsPartPay")), ("PriceOptionMin", club.Dec("VariablePriceMin")));
    }

    /// <summary>The club's sessions from last week to eight weeks ahead, as the child sees them.</summary>
    private static IEnumerable<JsonNode> Schedule(SchoolData data, JsonObject club, int studentId)
    {
        var from = SchoolCalendar.WeekStart(data.Today).AddDays(-7);
        var to = from.AddDays(7 * 9);
        foreach (var (id, date) in Sessions(data, club).Where(s => s.Date >= from && s.Date < to))
        {
            var booking = Booking(data, club, studentId, date);
            var charge = booking != null ? Charge(club, booking.Int("ClubChargeID")) : DefaultCharge(club);
            var weekStart = SchoolCalendar.WeekStart(date);
            yield return Json.Obj(("WeekBeginning", Json.Format(weekStart)), ("WeekBeginningString", weekStart.ToString("dd/MM/yyyy")),
                ("DayOfTheWeek", date.DayOfWeek.ToString()), ("ClubScheduleID", id), ("SessionDate", Json.Format(date.Add(Time(club)))),
                ("IsDayUnavailable", date < data.Today), ("IsClubAvailable", BookedCount(data, club, date) < club.Int("MembershipLimit")),
                ("IsScheduled", booking != null), ("ChargeCode", charge?.Str("ChargeCode") ?? ""), ("ChargeName", charge?.Str("ChargeName") ?? ""),
                ("ChargeCost", charge?.Dec("Cost") ?? club.Dec("Cost")), ("IsDayRemovable", booking != null && date > data.Today));
        }
    }
}
