// Part of the stand-in school server (see Program.cs): saved cards, balances (dinner money,
// wraparound care, PayPoint), outstanding orders and instalment plans.

using System.Globalization;
using System.Text.Json.Nodes;

namespace SchoolServer.Routes;

public static class PaymentRoutes
{
    public static void Map(WebApplication app)
    {
        app.MapGet("api/v1/qualedor/payments/getUserCardDetails/{contactId:int}", (HttpContext context, int contactId) =>
        {
            Api.Contact(context, contactId);
            return Json.Answer(Json.Obj(("CardsList", Api.Data(context).Rows("SavedCards").Where(c => c.Int("ContactID") == contactId)
                .Select(c => (JsonNode)c.Without("ContactID")).ToJsonArray())));
        });

        app.MapPost("api/v1/qualedor/payments/deleteUserCardDetails/{savedCardId:int}", (HttpContext context, int savedCardId) =>
        {
            var data = Api.Data(context);
            var card = data.Get("SavedCards", "UserCardDetailID", savedCardId);
            Api.Contact(context, card.Int("ContactID"));
            data.Table("SavedCards").Remove(card);
            return Results.Ok();
        });

        // Each child's dinner money, and the money held in each wraparound club, for paying by transfer.
        app.MapGet("api/v1/qualedor/payments/getBalancesForStudents/{studentIds}", (HttpContext context, string studentIds) =>
        {
            var data = Api.Data(context);
            var rows = new List<JsonNode>();
            foreach (var id in StudentRoutes.Ids(studentIds))
            {
                var student = Api.Student(context, id);
                var name = $"{student.Str("FirstName")} {student.Str("LastName")}";
                JsonObject Row(int clubId, string clubName, decimal club, decimal dinner, bool isDinner) => Json.Obj(("StudentID", id), ("FirstName", student.Str("FirstName")),
                    ("LastName", student.Str("LastName")), ("StudentName", name), ("ClubID", clubId), ("ClubName", clubName), ("ClubBalance", club),
                    ("DinnerBalance", dinner), ("IsDinnerMoneyBalance", isDinner));
                rows.Add(Row(0, "Dinner money", 0, student.Dec("DinnerBalance"), true));
                foreach (var club in WraparoundClubsOf(data, id))
                {
                    var balance = WraparoundBalance(data, club, id);
                    rows.Add(Row(club.Int("ClubID"), club.Str("ClubName"), balance.PaymentReceived - balance.TotalCost, 0, false));
                }
            }
            return Json.AnswerList(rows);
        });

        // The signed-in account's PayPoint balance as a plain number.
        app.MapGet("api/v1/qualedor/payments/getUserPayPointBalance", (HttpContext context) =>
            Json.AnswerRaw(Api.Account(context).Dec("PayPointBalance").ToString("0.00", CultureInfo.InvariantCulture)));

        app.MapGet("api/v1/qualedor/payments/getUserPayPointBarcode", (HttpContext context) => Json.AnswerString(Api.Account(context).Str("PayPointBarcode")));

        // Orders for the child still to be paid (chosen "pay later").
        app.MapGet("api/v1/qualedor/payments/FindOutstandingPayments/{contactId:int}/{studentId:int}", (HttpContext context, int contactId, int studentId) =>
        {
            Api.Contact(context, contactId);
            var student = Api.Student(context, studentId);
            return Json.Answer(Json.TableContainer(Api.Data(context).Rows("Orders")
                .Where(o => o.Str("OrderState") == "AwaitingPayment" && o.Array("Items").Any(i => i.Int("PersonID") == studentId))
                .Select(o => (JsonNode)Json.Obj(("OrderID", o.Int("OrderID")), ("OrderNumber", o.Str("OrderNumber")), ("OrderPrice", o.Dec("OrderTotalAmount")),
                    ("ItemName", string.Join(", ", o.Array("Items").Select(i => i.Str("OrderItemDescription")))),
                    ("StudentName", $"{student.Str("FirstName")} {student.Str("LastName")}"), ("OrderDate", o.Str("OrderDate"))))));
        });

        // The child's instalment plans with instalments left to pay, and all their instalments.
        app.MapGet("api/v1/qualedor/payments/findProductsAndPaymentInstalments/{contactId:int}/{studentId:int}", (HttpContext context, int contactId, int studentId) =>
        {
            Api.Contact(context, contactId);
            Api.Student(context, studentId);
            var plans = Api.Data(context).Rows("InstalmentPlans").Where(p => p.Int("StudentID") == studentId && p.Array("Items").Any(i => !i.Bool("IsPaid"))).ToList();
            var installments = plans.Select(p =>
            {
                var items = p.Array("Items").OfType<JsonObject>().ToList();
                return (JsonNode)Json.Obj(("InstalmentGuid", p.Str("InstalmentGuid")), ("ItemName", p.Str("ItemName")), ("ItemType", p.Str("ItemType")),
                    ("TotalAmount", p.Dec("TotalAmount")), ("Instalments", $"{items.Count(i => i.Bool("IsPaid"))} of {items.Count} paid"),
                    ("NextPaymentAmount", 0), ("NextPaymentDue", null));
            });
            var items = plans.SelectMany(p => p.Array("Items").OfType<JsonObject>().Select(i =>
            {
                var row = i.Copy();
                row["InstalmentGuid"] = p.Str("InstalmentGuid");
                row["IsPartPay"] = p.Bool("IsPartPay");
                row["MinPaymentAmount"] = p.Dec("MinPaymentAmount");
                row["ProductID"] = p.Int("ProductID");
                row["OrderStatus"] = i.Bool("IsPaid") ? "Paid" : "Processing";
                return (JsonNode)row;
            }));
            return Json.Answer(Json.Obj(("OutstandingInstallments", installments.ToJsonArray()), ("OutstandingInstallmentItems", items.ToJsonArray())));
        });

        // The child's wraparound care accounts (each club offered to the child or that the child has sessions or money in): sessions booked,
        // their cost, money paid in and the balance left (less than 0: owed), as the app reads it.
        app.MapGet("api/v1/qualedor/payments/FindOutstandingBalances/{studentId:int}", (HttpContext context, int studentId) =>
        {
            var student = Api.Student(context, studentId);
            var data = Api.Data(context);
            return Json.Answer(Json.TableContainer(ClubsTripsRoutes.Clubs(data, 3, student).Union(WraparoundClubsOf(data, studentId)).Select(club =>
            {
                var balance = WraparoundBalance(data, club, studentId);
                return (JsonNode)Json.Obj(("ClubID", club.Int("ClubID")), ("ClubName", club.Str("ClubName")), ("NumberOfSessions", balance.Sessions),
                    ("TotalCost", balance.TotalCost), ("PaymentReceived", balance.PaymentReceived), ("TotalOutstanding", balance.PaymentReceived - balance.TotalCost));
            })));
        });
    }

    public record struct ClubBalance(int Sessions, decimal TotalCost, decimal PaymentReceived);

    public static ClubBalance WraparoundBalance(SchoolData data, JsonObject club, int studentId)
    {
        var bookings = data.Rows("ClubSessionBookings").Where(b => b.Int("ClubID") == club.Int("ClubID") && b.Int("StudentID") == studentId).ToList();
        var cost = bookings.Sum(b => ClubsTripsRoutes.Charge(club, b.Int("ClubChargeID"))?.Dec("Cost") ?? club.Dec("Cost"));
        var paid = data.Rows("ClubPayments").Where(p => p.Int("ClubID") == club.Int("ClubID") && p.Int("StudentID") == studentId).Sum(p => p.Dec("Amount"));
        return new ClubBalance(bookings.Count, cost, paid);
    }

    /// <summary>Wraparound clubs the child is a member of or has sessions or money in.</summary>
    public static IEnumerable<JsonObject> WraparoundClubsOf(SchoolData data, int studentId) =>
        data.Rows("Clubs").Where(c => c.Int("GroupType") == 3 && (
            data.Rows("ClubMembers").Any(m => m.Int("ClubID") == c.Int("ClubID") && m.Int("StudentID") == studentId && m.Str("Status") == "Enrolled")
            || data.Rows("ClubSessionBookings").Any(b => b.Int("ClubID") == c.Int("ClubID") && b.Int("StudentID") == studentId)
            || data.Rows("ClubPayments").Any(p => p.Int("ClubID") == c.Int("ClubID") && p.Int("StudentID") == studentId)));

    public static bool HasUnpaidInstalments(SchoolData data, int clubId, int studentId) =>
        data.Rows("InstalmentPlans").Any(p => p.Int("StudentID") == studentId && p.Int("ProductID") == clubId && p.Str("ItemType") == "Club"
            && p.Array("Items").Any(i => !i.Bool("IsPaid")));
}
