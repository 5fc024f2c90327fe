// Part of the stand-in school server (see Program.cs): orders and their payment.
//
// Card payment (WorldPay/SagePay) is a billing service that can't be had here: a card order is
// created and sent to this server's own "bank page", which says that the payment was not taken,
// and the order stays unpaid. Only a test's own call (SchoolData.MarkCardPaymentTaken) may mark
// a card payment taken. Payment by PayPoint balance, by transfer from dinner money or a club
// balance, and "pay later" (cash or cheque at the office) work on the data.

using System.Net;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace SchoolServer.Routes;

public static class OrderRoutes
{
    private const int Card = 1, Cash = 2, PayPoint = 3, Cheque = 4, Voucher = 5, ClubTransfer = 6;

    private static readonly Dictionary<int, string> MethodNames = new()
    {
        [Card] = "Card", [Cash] = "Cash", [PayPoint] = "PayPoint", [Cheque] = "Cheque", [Voucher] = "Voucher", [ClubTransfer] = "Transfer"
    };

    private static readonly Dictionary<string, string> StateDescriptions = new()
    {
        ["Paid"] = "Paid", ["AwaitingPayment"] = "Awaiting payment", ["AwaitingCardPayment"] = "Card payment not taken", ["Cancelled"] = "Cancelled"
    };

    public static void Map(WebApplication app)
    {
        app.MapPost("api/v1/qualedor/orders/startOrderProcess", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var order = body["order"] as JsonObject ?? throw new HttpError(400, "No order");
            var contactId = order.Int("OrderedBy");
            Api.Contact(context, contactId);
            var data = Api.Data(context);

            JsonObject row;
            int method;
            if (order.Int("OrderID") > 0)
            {
                // Paying an order that was left to pay later.
                row = data.Get("Orders", "OrderID", order.Int("OrderID"));
                Api.Contact(context, row.Int("ContactID"));
                if (row.Str("OrderState") == "Paid") return Answer("ALREADYPAID", "This order is already paid", row, null);
                method = order.Int("PaymentMethodID") == ClubTransfer ? ClubTransfer : order.Int("NewPaymentMethodID");
                if (Math.Abs(row.Dec("OrderTotalAmount") - order.Dec("OrderTotalAmount")) > 0.001m) return Answer("-1", "The amount does not match the order", row, null);
                var refusal = CheckPayment(context, method, row.Dec("OrderTotalAmount"), body["transferData"] as JsonObject);
                if (refusal != null) return refusal;
                row["PaymentMethod"] = MethodNames[method];
            }
            else
            {
                var lines = new List<JsonObject>();
                foreach (var item in order.Array("OrderItems").OfType<JsonObject>())
                {
                    var (line, problem) = Line(context, item);
                    if (problem != null) return Answer("-1", problem, null, null);
                    lines.Add(line!);
                }
                if (lines.Count == 0) return Answer("-1", "The order has no items", null, null);
                var total = lines.Sum(l => l.Dec("OrderItemPrice") * l.Int("OrderItemQuantity"));
                if (Math.Abs(total - order.Dec("OrderTotalAmount")) > 0.001m) return Answer("-1", $"The order total {order.Dec("OrderTotalAmount"):0.00} does not match its items ({total:0.00})", null, null);
                method = order.Int("PaymentMethodID");
                var refusal = CheckPayment(context, method, total, body["transferData"] as JsonObject);
                if (refusal != null) return refusal;

                var orderId = data.NextId("Orders", "OrderID");
                row = data.Add("Orders", Json.Obj(("OrderID", orderId), ("OrderNumber", $"HB-{orderId}"), ("ContactID", contactId), ("OrderDate", Json.Format(data.Now)),
                    ("OrderState", "AwaitingPayment"), ("PaymentMethod", MethodNames[method]), ("OrderTotalAmount", total), ("TransactionID", ""), ("Items", lines.ToJsonArray())));
                foreach (var line in lines.Where(l => l.Int("OrderItemTypeID") == 3 && l.Int("PaymentInstalmentID") == 0)) TakeStock(data, line);
            }

            switch (method)
            {
                case Card:
                    var sagePay = body["sagePayParameter"] as JsonObject;
                    row["OrderState"] = "AwaitingCardPayment";
                    row["SaveThisCard"] = sagePay.Bool("SaveThisCard");
                    // A card order goes only to this server's own card payment page and stays
                    // awaiting card payment. Here no card is ever charged, unlike a real card
                    // payment service, which takes the card details and reports the outcome.
                    return Answer("WORLDPAY", "The payment needs the bank", row, $"{AuthenticationRoutes.OwnAddress(context)}/QUALEDOR/cardpayment/{row.Str("OrderNumber")}?standIn=true");
                case Cash or Cheque:
                    row["OrderState"] = "AwaitingPayment";
                    // A club or trip paid for at the office keeps the child's place: the child is enrolled and the order waits for the money.
                    foreach (var line in row.Array("Items").OfType<JsonObject>().Where(l => l.Int("OrderItemTypeID") == 1 && l.Int("RunningBalanceClubID") == 0 && l.Int("PaymentInstalmentID") == 0))
                        ClubsTripsRoutes.Enrol(data, data.Get("Clubs", "AttachedProductID", line.Int("ProductID")).Int("ClubID"), line.Int("PersonID"), row.Int("OrderID"));
                    return Answer("1", "Please pay at the school office", row, "");
                case PayPoint:
                    var account = Api.Account(context);
                    account["PayPointBalance"] = account.Dec("PayPointBalance") - row.Dec("OrderTotalAmount");
                    CompletePayment(data, row);
                    return Answer("1", "Paid from the PayPoint balance", row, "");
                default:
                    Transfer(context, body["transferData"]!.AsObject(), row.Dec("OrderTotalAmount"), row);
                    CompletePayment(data, row);
                    return Answer("0000", "Paid by transfer", row, "");
            }
        });

        app.MapGet("api/v1/qualedor/orders/OrdersByUser/{contactId:int}", (HttpContext context, int contactId) =>
        {
            Api.Contact(context, contactId);
            var orders = Api.Data(context).Rows("Orders").Where(o => o.Int("ContactID") == contactId).OrderByDescending(o => o.Date("OrderDate")).ToList();
            return Json.Answer(Json.Obj(
                ("Orders", orders.Select(o => (JsonNode)Json.Obj(("OrderID", o.Int("OrderID")), ("OrderNumber", o.Str("OrderNumber")), ("TransactionID", o.Str("TransactionID")),
                    ("OrderDate", o.Str("OrderDate")), ("OrderDateFormatted", o.Date("OrderDate").ToString("dd MMMM yyyy")), ("PaymentMethod", o.Str("PaymentMethod")),
                    ("OrderTotalAmount", o.Dec("OrderTotalAmount")), ("OrderStateDescription", StateDescriptions[o.Str("OrderState")]))).ToJsonArray()),
                ("OrderItems", orders.SelectMany(o => o.Array("Items").OfType<JsonObject>().Select(i => (JsonNode)Json.Obj(("OrderID", o.Int("OrderID")),
                    ("OrderItemDescription", i.Str("OrderItemDescription")), ("OrderItemPrice", i.Dec("OrderItemPrice")), ("OrderItemQuantity", i.Int("OrderItemQuantity"))))).ToJsonArray())));
        });

        // Six codes the bank page sends back (success, failure, cancel, expiry, error, pending), new for each call.
        app.MapPost("api/v1/qualedor/orders/getEncryptedWorldPayReturns", (HttpContext context) =>
        {
            var codes = new List<int>();
            while (codes.Count < 6)
            {
                var code = RandomNumberGenerator.GetInt32(100000, 999999);
                if (!codes.Contains(code)) codes.Add(code);
            }
            Api.Data(context).CardPaymentReturns[Api.Session(context).Token] = codes;
            return Json.AnswerList(codes.Select(c => (JsonNode)c));
        });

        // The card payment's outcome: taken only when the order has been paid.
        app.MapPost("api/v1/qualedor/orders/endOrderProcess/{orderCode}/{worldPayReturn}", (HttpContext context, string orderCode, string worldPayReturn) =>
        {
            var order = Api.Data(context).Rows("Orders").FirstOrDefault(o => o.Str("OrderNumber") == orderCode) ?? throw new HttpError(404, "No order " + orderCode);
            Api.Contact(context, order.Int("ContactID"));
            if (order.Str("OrderState") == "Paid") return Answer("0000", "The card payment was taken", order, "");
            var codes = Api.Data(context).CardPaymentReturns.GetValueOrDefault(Api.Session(context).Token) ?? new List<int>();
            var outcome = int.TryParse(worldPayReturn, out var code) ? codes.IndexOf(code) : -1;
            var detail = outcome switch { 2 => "The card payment was cancelled", 3 => "The card payment expired", _ => "The card payment was not taken" };
            return Answer("2000", detail, order, "");
        });

        // The stand-in's "bank page": it can't take card payments, so it says so and offers the way back.
        app.MapGet("QUALEDOR/cardpayment/{orderNumber}", (HttpContext context, string orderNumber, string? successURL, string? failureURL, string? cancelURL) =>
        {
            // This page only reports the order's state and links back to the app. It never takes a
            // payment, so an unpaid order stays unpaid, unlike a real card payment page, which
            // charges the card.
            var order = Api.Data(context).Rows("Orders").FirstOrDefault(o => o.Str("OrderNumber") == orderNumber) ?? throw new HttpError(404, "No order " + orderNumber);
            var paid = order.Str("OrderState") == "Paid";
            var back = paid ? successURL : failureURL;
            var html = $"<html><body><h1>Card payment</h1><p>Order {WebUtility.HtmlEncode(orderNumber)} for £{order.Dec("OrderTotalAmount"):0.00}.</p>"
                + (paid ? "<p>The payment has been taken.</p>" : "<p>This stand-in school server can't take card payments: the payment was not taken and the order is unpaid.</p>")
                + (back == null ? "" : $"<p><a href=\"{WebUtility.HtmlEncode(back)}\">Return to the app</a></p>")
                + (!paid && cancelURL != null ? $"<p><a href=\"{WebUtility.HtmlEncode(cancelURL)}\">Cancel</a></p>" : "")
                + "</body></html>";
            return Results.Content(html, "text/html");
        }).WithMetadata(new Anonymous());
    }

    /// <summary>
    /// Marks the order paid and does what was bought: dinner money and club balances go up,
    /// instalments are paid, the child joins the club or trip, instalment plans start.
    /// </summary>
    public static void CompletePayment(SchoolData data, JsonObject order)
    {
        if (order.Str("OrderState") == "Paid") return;
        order["OrderState"] = "Paid";
        // A card payment's transaction is the order code the bank page was given; the app finds the paid card order by it.
        order["TransactionID"] = order.Str("PaymentMethod") == "Card" ? order.Str("OrderNumber") : $"{order.Str("PaymentMethod").ToUpperInvariant()}-{order.Int("OrderID")}";
        foreach (var line in order.Array("Items").OfType<JsonObject>())
        {
            var amount = line.Dec("OrderItemPrice") * line.Int("OrderItemQuantity");
            var studentId = line.Int("PersonID");
            if (line.Int("PaymentInstalmentID") > 0)
            {
                PayInstalment(data, line.Int("PaymentInstalmentID"), amount, order.Str("OrderNumber"));
            }
            else if (line.Int("OrderItemTypeID") == 2)
            {
                var student = data.Student(studentId);
                student["DinnerBalance"] = student.Dec("DinnerBalance") + amount;
                data.Add("DinnerPayments", Json.Obj(("StudentID", studentId), ("PaymentDate", Json.Format(data.Now)), ("Amount", amount),
                    ("PaymentMethod", order.Str("PaymentMethod")), ("OrderNumber", order.Str("OrderNumber"))));
            }
            else if (line.Int("OrderItemTypeID") == 1 && line.Int("RunningBalanceClubID") > 0)
            {
                data.Add("ClubPayments", Json.Obj(("ClubID", line.Int("RunningBalanceClubID")), ("StudentID", studentId), ("Amount", amount),
                    ("Date", Json.Format(data.Now)), ("OrderID", order.Int("OrderID"))));
            }
            else if (line.Int("OrderItemTypeID") == 1)
            {
                var club = data.Get("Clubs", "AttachedProductID", line.Int("ProductID"));
                ClubsTripsRoutes.Enrol(data, club.Int("ClubID"), studentId, order.Int("OrderID"));
                if (line.Bool("IsDeposit"))
                    StartPlan(data, studentId, club.Str("ClubName"), "Club", club.Int("ClubID"), club.Dec("Cost"), false, 0, amount, order.Str("OrderNumber"),
                        club.Array("Instalments").OfType<JsonObject>().Select(i => (i.Dec("Amount"), i.DateOrNull("DueDate"))).ToList());
            }
            else
            {
                var product = data.Get("Products", "ProductID", line.Int("ProductID"));
                if (line.Bool("IsPartPay"))
                    StartPlan(data, studentId, product.Str("ProductName"), "Product", product.Int("ProductID"), product.Dec("PriceOptionMax"), true, product.Dec("PriceOptionMin"),
                        amount, order.Str("OrderNumber"), new List<(decimal, DateTime?)> { (product.Dec("PriceOptionMax") - amount, data.Today.AddMonths(1)) });
                else if (line.Bool("IsDeposit"))
                {
                    var count = Math.Max(1, product.Int("NumberOfInstalments"));
                    var each = Math.Round((product.Dec("PriceOptionMin") - amount) / count, 2);
                    StartPlan(data, studentId, product.Str("ProductName"), "Product", product.Int("ProductID"), product.Dec("PriceOptionMin"), false, 0, amount, order.Str("OrderNumber"),
                        Enumerable.Range(1, count).Select(n => (each, (DateTime?)data.Today.AddMonths(n))).ToList());
                }
            }
        }
    }

    // ---- helpers ---------------------------------------------------------------------------

    private static IResult Answer(string statusCode, string detail, JsonObject? order, string? url) => Json.Answer(Json.Obj(
        ("StatusCode", statusCode), ("StatusDetail", detail), ("InternalOrderID", order?.Int("OrderID") ?? 0),
        ("InternalOrderNumber", order?.Str("OrderNumber") ?? ""), ("WorldPayPaymentURL", url ?? "")));

    /// <summary>The order line as kept, with its description; or why it can't be ordered.</summary>
    private static (JsonObject? Line, string? Problem) Line(HttpContext context, JsonObject item)
    {
        var data = Api.Data(context);
        var student = Api.Student(context, item.Int("PersonID"));
        var name = $"{student.Str("FirstName")} {student.Str("LastName")}";
        var line = item.Copy();
        if (line.Int("OrderItemQuantity") < 1 || line.Dec("OrderItemPrice") < 0) return (null, "A quantity or price is not right");

        if (item.Int("PaymentInstalmentID") > 0)
        {
            var (plan, instalment) = Instalment(data, item.Int("PaymentInstalmentID"));
            if (plan == null || plan.Int("StudentID") != student.Int("ID")) return (null, "No such instalment");
            if (instalment!.Bool("IsPaid")) return (null, "That instalment is already paid");
            if (!plan.Bool("IsPartPay") && line.Dec("OrderItemPrice") != instalment.Dec("Amount")) return (null, "The instalment amount has changed");
            if (plan.Bool("IsPartPay") && (line.Dec("OrderItemPrice") > instalment.Dec("Amount") || (line.Dec("OrderItemPrice") < plan.Dec("MinPaymentAmount") && line.Dec("OrderItemPrice") < instalment.Dec("Amount"))))
                return (null, $"Pay between £{plan.Dec("MinPaymentAmount"):0.00} and £{instalment.Dec("Amount"):0.00}");
            line["OrderItemDescription"] = $"{plan.Str("ItemName")} - {instalment.Str("InstalmentName")}";
        }
        else if (item.Int("OrderItemTypeID") == 2)
        {
            line["OrderItemDescription"] = $"Dinner money - {name}";
        }
        else if (item.Int("OrderItemTypeID") == 1 && item.Int("RunningBalanceClubID") > 0)
        {
            var club = data.Get("Clubs", "ClubID", item.Int("RunningBalanceClubID"));
            line["OrderItemDescription"] = $"{club.Str("ClubName")} balance - {name}";
        }
        else if (item.Int("OrderItemTypeID") == 1)
        {
            var club = data.Find("Clubs", "AttachedProductID", item.Int("ProductID"));
            if (club == null) return (null, "No such club or trip");
            if (data.Rows("ClubMembers").Any(m => m.Int("ClubID") == club.Int("ClubID") && m.Int("StudentID") == student.Int("ID") && m.Str("Status") == "Enrolled"))
                return (null, $"{name} is already in {club.Str("ClubName")}");
            line["OrderItemDescription"] = item.Bool("IsDeposit") ? $"{club.Str("ClubName")} - deposit" : $"{club.Str("ClubName")} - {name}";
        }
        else
        {
            var product = data.Find("Products", "ProductID", item.Int("ProductID"));
            if (product == null) return (null, "No such product");
            var variation = product.Array("Variations").OfType<JsonObject>().FirstOrDefault(v => v.Int("ProductVariationID") == item.Int("ProductVariantID"));
            if (product.Array("Variations").Count > 0 && variation == null) return (null, $"Choose a variation of {product.Str("ProductName")}");
            var stock = ProductRoutes.Stock(variation ?? product);
            if (item.Int("OrderItemQuantity") > stock) return (null, $"{product.Str("ProductName")} is out of stock");
            var limit = product.Int("PerStudentLimit");
            var before = data.Rows("Orders").Where(o => o.Str("OrderState") != "Cancelled").SelectMany(o => o.Array("Items").OfType<JsonObject>())
                .Where(i => i.Int("ProductID") == product.Int("ProductID") && i.Int("PersonID") == student.Int("ID") && i.Int("OrderItemTypeID") == 3).Sum(i => i.Int("OrderItemQuantity"));
            if (limit > 0 && before + item.Int("OrderItemQuantity") > limit) return (null, $"{product.Str("ProductName")} is limited to {limit} for each child");
            if (product.Int("PriceOption") == 1 && !item.Bool("IsDeposit") && line.Dec("OrderItemPrice") != (variation ?? product).Dec(variation != null ? "Price" : "PriceOptionMin"))
                return (null, $"The price of {product.Str("ProductName")} has changed");
            line["OrderItemDescription"] = product.Str("ProductName") + (variation != null ? $" ({variation.Str("Name")})" : "")
                + (item.Bool("IsPartPay") ? " (part payment)" : item.Bool("IsDeposit") ? " (deposit)" : "");
        }
        return (line, null);
    }

    /// <summary>Null when the method can pay the amount; else the answer that says why not.</summary>
    private static IResult? CheckPayment(HttpContext context, int method, decimal amount, JsonObject? transfer)
    {
        switch (method)
        {
            case Card or Cash or Cheque:
                return null;
            case PayPoint:
                return Api.Account(context).Dec("PayPointBalance") >= amount ? null : Answer("2000", "There is not enough money in the PayPoint balance", null, null);
            case ClubTransfer:
                if (transfer == null) return Answer("-1", "No transfer details", null, null);
                return Available(context, transfer) >= amount ? null : Answer("2000", "There is not enough money in that balance", null, null);
            case Voucher:
                return Answer("-1", "Vouchers can't be used in the app", null, null);
            default:
                return Answer("-1", "Unknown payment method " + method, null, null);
        }
    }

    /// <summary>The money in the balance a transfer takes from: dinner money (source -1) or a wraparound club.</summary>
    private static decimal Available(HttpContext context, JsonObject transfer)
    {
        var student = Api.Student(context, transfer.Int("TransferFromStudentID"));
        if (transfer.Int("TransferFromSourceID") == -1) return student.Dec("DinnerBalance");
        var data = Api.Data(context);
        var balance = PaymentRoutes.WraparoundBalance(data, data.Get("Clubs", "ClubID", transfer.Int("TransferFromSourceID")), student.Int("ID"));
        return balance.PaymentReceived - balance.TotalCost;
    }

    private static void Transfer(HttpContext context, JsonObject transfer, decimal amount, JsonObject order)
    {
        var data = Api.Data(context);
        var student = Api.Student(context, transfer.Int("TransferFromStudentID"));
        if (transfer.Int("TransferFromSourceID") == -1)
        {
            student["DinnerBalance"] = student.Dec("DinnerBalance") - amount;
            data.Add("DinnerPayments", Json.Obj(("StudentID", student.Int("ID")), ("PaymentDate", Json.Format(data.Now)), ("Amount", -amount),
                ("PaymentMethod", "Transfer"), ("OrderNumber", order.Str("OrderNumber"))));
        }
        else
        {
            data.Add("ClubPayments", Json.Obj(("ClubID", transfer.Int("TransferFromSourceID")), ("StudentID", student.Int("ID")), ("Amount", -amount),
                ("Date", Json.Format(data.Now)), ("OrderID", order.Int("OrderID"))));
        }
    }

    private static void TakeStock(SchoolData data, JsonObject line)
    {
        var product = data.Get("Products", "ProductID", line.Int("ProductID"));
        var holder = product.Array("Variations").OfType<JsonObject>().FirstOrDefault(v => v.Int("ProductVariationID") == line.Int("ProductVariantID")) ?? product;
        if (holder["Stock"] != null) holder["Stock"] = holder.Int("Stock") - line.Int("OrderItemQuantity");
    }

    private static (JsonObject? Plan, JsonObject? Instalment) Instalment(SchoolData data, int paymentInstalmentId)
    {
        foreach (var plan in data.Rows("InstalmentPlans"))
        {
            var instalment = plan.Array("Items").OfType<JsonObject>().FirstOrDefault(i => i.Int("PaymentInstalmentID") == paymentInstalmentId);
            if (instalment != null) return (plan, instalment);
        }
        return (null, null);
    }

    private static void PayInstalment(SchoolData data, int paymentInstalmentId, decimal amount, string orderNumber)
    {
        var (plan, instalment) = Instalment(data, paymentInstalmentId);
        if (instalment == null) return;
        instalment["OrderNumber"] = orderNumber;
        if (plan!.Bool("IsPartPay") && amount < instalment.Dec("Amount"))
            instalment["Amount"] = instalment.Dec("Amount") - amount;
        else
            instalment["IsPaid"] = true;
    }

    private static void StartPlan(SchoolData data, int studentId, string name, string type, int itemId, decimal total, bool isPartPay, decimal minimum,
        decimal paidNow, string orderNumber, List<(decimal Amount, DateTime? Due)> toPay)
    {
        var nextId = data.Rows("InstalmentPlans").SelectMany(p => p.Array("Items").OfType<JsonObject>()).Select(i => i.Int("PaymentInstalmentID")).DefaultIfEmpty(7200).Max() + 1;
        var items = new JsonArray(Json.Obj(("PaymentInstalmentID", nextId++), ("InstalmentNumber", 0), ("InstalmentName", isPartPay ? "First payment" : "Deposit"),
            ("Amount", paidNow), ("DueDate", Json.Format(data.Today)), ("IsPaid", true), ("OrderNumber", orderNumber)));
        var number = 1;
        foreach (var (amount, due) in toPay.Where(p => p.Amount > 0))
        {
            items.Add(Json.Obj(("PaymentInstalmentID", nextId++), ("InstalmentNumber", number), ("InstalmentName", isPartPay ? "Part payment" : $"Instalment {number}"),
                ("Amount", amount), ("DueDate", due == null ? null : Json.Format(due.Value)), ("IsPaid", false), ("OrderNumber", "")));
            number++;
        }
        data.Add("InstalmentPlans", Json.Obj(("InstalmentGuid", Guid.NewGuid().ToString()), ("StudentID", studentId), ("ItemName", name), ("ItemType", type),
            ("ProductID", itemId), ("TotalAmount", total), ("IsPartPay", isPartPay), ("MinPaymentAmount", minimum), ("Items", items)));
    }
}
