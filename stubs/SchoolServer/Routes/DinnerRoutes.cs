// Part of the stand-in school server (see Program.cs): school dinners — the weekly menus, a child's
// meal choices, the dinners taken and dinner money paid.

using System.Text.Json.Nodes;

namespace SchoolServer.Routes;

public static class DinnerRoutes
{
    private static readonly DateTime ChoiceEpoch = new(2026, 1, 1);

    public static void Map(WebApplication app)
    {
        // The menus of the school days from StartDate to EndDate (this week when not given), the child's
        // choices, the weeks that can be chosen in, and the balance left after the meals chosen from today on.
        app.MapPost("api/v1/dinner/FindStudentDinnerMenuDetails", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var studentId = body.Int("StudentID");
            var student = Api.Student(context, studentId);
            var data = Api.Data(context);
            var settings = data.Root["DinnerSettings"]!.AsObject();
            var start = (body.DateOrNull("StartDate") ?? SchoolCalendar.WeekStart(data.Today)).Date;
            var end = (body.DateOrNull("EndDate") ?? start.AddDays(6)).Date;
            var publishedUntil = SchoolCalendar.WeekStart(data.Today).AddDays(7 * (settings.Int("PublishedWeeksAhead") + 1));
            var calendar = new SchoolCalendar(data);

            var days = new JsonArray();
            for (var day = start; day <= end; day = day.AddDays(1))
            {
                if (!calendar.IsSchoolDay(day)) continue;
                foreach (var option in OptionsOn(data, day))
                {
                    var menu = data.Get("DinnerMenus", "DinnerMenuID", option.Int("DinnerMenuID"));
                    days.Add(Json.Obj(("IsPublished", day < publishedUntil), ("CalendarDate", Json.Format(day)), ("DinnerMenuID", menu.Int("DinnerMenuID")),
                        ("DinnerMenuName", menu.Str("DinnerMenuName")), ("MealTypeID", menu.Int("MealTypeID")), ("IsFSMEligible", menu.Bool("IsFSMEligible")),
                        ("DinnerMealChoiceItemID", ChoiceItemId(day, option)), ("DinnerFoodOptionName", option.Str("Name")),
                        ("DinnerFoodOptionDescription", option.Str("Description")), ("NutritionalInformation", option.Str("NutritionalInformation")),
                        ("ImageString", null), ("Charge", menu.Dec("Charge")), ("IsOptional", option.Int("Group") > 0), ("SortOrder", option.Int("Group"))));
                }
            }

            var registers = data.Rows("DinnerChoices").Where(c => c.Int("StudentID") == studentId && c.Date("Date") >= start && c.Date("Date") <= end)
                .SelectMany(c => c.Ints("OptionIDs").Select(o => (JsonNode)Json.Obj(("DinnerRegisterID", c.Int("DinnerRegisterID")),
                    ("DinnerMealChoiceItemID", (c.Date("Date") - ChoiceEpoch).Days * 1000 + o), ("CalendarDate", Json.Format(c.Date("Date"))))));

            var weeks = new JsonArray();
            for (var week = SchoolCalendar.WeekStart(data.Today); week < publishedUntil; week = week.AddDays(7))
                if (Enumerable.Range(0, 5).Any(i => calendar.IsSchoolDay(week.AddDays(i))))
                    weeks.Add(Json.Obj(("StartDate", Json.Format(week)), ("EndDate", Json.Format(week.AddDays(6)))));

            return Json.Answer(Json.Obj(("DinnerBalance", ProjectedBalance(data, student)), ("SelectionWeeks", weeks), ("DinnerMealSelectionAvailableDays", days),
                ("DinnerMenuRegisters", registers.ToJsonArray()), ("DinnerMenuConfigSettings", settings.Without("PublishedWeeksAhead"))));
        });

        // Stores the child's meal for a day (replacing any earlier choice): the menu's set items and one item of each choice.
        app.MapPost("api/v1/dinner/SaveStudentMenuSelections", async (HttpContext context) =>
        {
            var body = await Json.ReadObject(context);
            var studentId = body.Int("StudentID");
            Api.Student(context, studentId);
            Api.Contact(context, body.Int("ModifiedBy"));
            var data = Api.Data(context);
            var day = body.Date("SelectedDate").Date;
            var settings = data.Root["DinnerSettings"]!;
            if (day < data.Today.AddDays(settings.Bool("CutOffEnabled") && settings.Bool("CutOffDaysCountEnabled") ? settings.Int("CutOffDaysCount") : 0))
                throw new HttpError(409, "Choices for this day have closed");
            var options = OptionsOn(data, day).ToList();
            var chosen = body.Ints("ChoicesIDs").Select(id => options.FirstOrDefault(o => ChoiceItemId(day, o) == id) ?? throw new HttpError(400, $"No menu item {id} on {day:d}")).ToList();
            if (chosen.Count == 0 || chosen.Select(o => o.Int("DinnerMenuID")).Distinct().Count() != 1) throw new HttpError(400, "Choose items of one menu");
            var menuId = chosen[0].Int("DinnerMenuID");
            foreach (var group in options.Where(o => o.Int("DinnerMenuID") == menuId && o.Int("Group") > 0).GroupBy(o => o.Int("Group")))
                if (chosen.Count(o => o.Int("Group") == group.Key) != 1) throw new HttpError(400, "Choose one item of each choice");

            var choice = data.Rows("DinnerChoices").FirstOrDefault(c => c.Int("StudentID") == studentId && c.Date("Date") == day)
                ?? data.Add("DinnerChoices", Json.Obj(("DinnerRegisterID", data.NextId("DinnerChoices", "DinnerRegisterID")), ("StudentID", studentId), ("Date", day.ToString("yyyy-MM-dd"))));
            choice["MealTypeID"] = body.Int("MealTypeID");
            choice["OptionIDs"] = options.Where(o => o.Int("DinnerMenuID") == menuId && o.Int("Group") == 0).Concat(chosen.Where(o => o.Int("Group") > 0))
                .Select(o => (JsonNode)o.Int("OptionID")).ToJsonArray();
            return Results.Ok();
        });

        app.MapGet("api/v1/dinner/DeleteStudentMenuSelections/{registerId:int}", (HttpContext context, int registerId) =>
        {
            var data = Api.Data(context);
            var choice = data.Get("DinnerChoices", "DinnerRegisterID", registerId);
            Api.Student(context, choice.Int("StudentID"));
            if (choice.Date("Date") < data.Today) throw new HttpError(409, "That meal is past");
            data.Table("DinnerChoices").Remove(choice);
            return Results.Ok();
        });

        // The dinners the child had (choices of past days) and the dinner money paid.
        app.MapGet("api/v1/dinner/FindStudentDinnerDetails/{studentId:int}", (HttpContext context, int studentId) =>
        {
            Api.Student(context, studentId);
            var data = Api.Data(context);
            var dinners = data.Rows("DinnerChoices").Where(c => c.Int("StudentID") == studentId && c.Date("Date") < data.Today).OrderByDescending(c => c.Date("Date"))
                .Select(c =>
                {
                    var options = c.Ints("OptionIDs").Select(id => data.Get("DinnerFoodOptions", "OptionID", id)).ToList();
                    var menu = data.Get("DinnerMenus", "DinnerMenuID", options.First().Int("DinnerMenuID"));
                    return (JsonNode)Json.Obj(("DinnerDate", Json.Format(c.Date("Date"))), ("DinnerMenuName", menu.Str("DinnerMenuName")),
                        ("MealDescription", string.Join(", ", options.Select(o => o.Str("Name")))), ("Cost", menu.Dec("Charge")));
                });
            var payments = data.Rows("DinnerPayments").Where(p => p.Int("StudentID") == studentId).OrderByDescending(p => p.Date("PaymentDate"))
                .Select(p => (JsonNode)p.Without("StudentID"));
            return Json.Answer(Json.Obj(("Dinners", dinners.ToJsonArray()), ("Payments", payments.ToJsonArray())));
        });
    }

    /// <summary>Each food option on each day has its own id: days since 1 January 2026 × 1000 + the option's id.</summary>
    private static int ChoiceItemId(DateTime day, JsonObject option) => (day.Date - ChoiceEpoch).Days * 1000 + option.Int("OptionID");

    private static IEnumerable<JsonObject> OptionsOn(SchoolData data, DateTime day) =>
        data.Rows("DinnerFoodOptions").Where(o => o.Array("Days").Any(d => d!.GetValue<string>() == day.DayOfWeek.ToString()));

    public static decimal ProjectedBalance(SchoolData data, JsonObject student) =>
        student.Dec("DinnerBalance") - data.Rows("DinnerChoices").Where(c => c.Int("StudentID") == student.Int("ID") && c.Date("Date") >= data.Today)
            .Sum(c => data.Get("DinnerMenus", "DinnerMenuID", data.Get("DinnerFoodOptions", "OptionID", c.Ints("OptionIDs").First()).Int("DinnerMenuID")).Dec("Charge"));
}
