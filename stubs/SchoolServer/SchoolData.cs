// Part of the stand-in school server (see Program.cs): the data of school.json, held in memory.

using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SchoolServer;

/// <summary>
/// The school's data as read from school.json. Every table is a JSON array of rows named with the
/// property names the app's DTOs read. Writes change these rows for the run; the file is never written.
/// </summary>
public sealed class SchoolData
{
    public static readonly JsonNodeOptions NodeOptions = new() { PropertyNameCaseInsensitive = true };

    /// <summary>Signs the tokens; the same for every start on the same data file, so tokens outlive a restart.</summary>
    private readonly byte[] _tokenKey;

    private SchoolData(string filePath, JsonObject root)
    {
        FilePath = filePath;
        Root = root;
        _tokenKey = SHA256.HashData(Encoding.UTF8.GetBytes(filePath));
    }

    public string FilePath { get; }

    /// <summary>
    /// Fixes the server's day (and so, when given to <see cref="Load"/>, the week its data moves to);
    /// the time of day stays the clock's. Null: today. Set by the --today setting or by a test.
    /// </summary>
    public DateTime? FixedToday { get; set; }

    public DateTime Now => FixedToday is { } day ? day.Date + DateTime.Now.TimeOfDay : DateTime.Now;

    public DateTime Today => Now.Date;

    public JsonObject Root { get; }

    /// <summary>One request at a time reads or changes the data.</summary>
    public SemaphoreSlim Gate { get; } = new(1, 1);

    /// <summary>The Monday of the week that school.json's dates are written in.</summary>
    public static readonly DateTime DataWeek = new(2026, 12, 14);

    /// <summary>
    /// Reads the data file and moves its dates to the week of the server's day (<paramref name="today"/>
    /// when given, else the clock), by whole weeks, so weekdays and times of day stay.
    /// </summary>
    public static SchoolData Load(string filePath, DateTime? today = null)
    {
        var root = JsonNode.Parse(File.ReadAllText(filePath), NodeOptions, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip })!.AsObject();
        var data = new SchoolData(Path.GetFullPath(filePath), root) { FixedToday = today };
        MoveDates(root, Move(DataWeek, data.Today) - DataWeek);
        return data;
    }

    /// <summary>A date of the data file as it stands when the server's day is <paramref name="today"/>.</summary>
    public static DateTime Move(DateTime date, DateTime today) =>
        date + (Routes.SchoolCalendar.WeekStart(today) - DataWeek);

    private static readonly string[] DateFormats = ["yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss"];

    private static void MoveDates(JsonNode? node, TimeSpan by)
    {
        if (by == TimeSpan.Zero) return;
        if (node is JsonValue value && value.TryGetValue<string>(out var text)
            && DateTime.TryParseExact(text, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            value.ReplaceWith((date + by).ToString(DateFormats[text.Length > 10 ? 1 : 0], CultureInfo.InvariantCulture));
        else if (node is JsonObject or JsonArray)
            foreach (var child in node is JsonObject row ? row.Select(p => p.Value).ToList() : node.AsArray().ToList())
                MoveDates(child, by);
    }

    public JsonArray Table(string name)
    {
        if (Root[name] is not JsonArray table)
        {
            table = new JsonArray(NodeOptions);
            Root[name] = table;
        }
        return table;
    }

    public IEnumerable<JsonObject> Rows(string table) => Table(table).OfType<JsonObject>();

    public JsonObject? Find(string table, string key, int id) => Rows(table).FirstOrDefault(r => r.Int(key) == id);

    public JsonObject Get(string table, string key, int id) => Find(table, key, id) ?? throw new HttpError(404, $"No {table} row with {key} {id}");

    public int NextId(string table, string key) => Rows(table).Select(r => r.Int(key)).DefaultIfEmpty(0).Max() + 1;

    public JsonObject Add(string table, JsonObject row)
    {
        Table(table).Add(row);
        return row;
    }

    // ---- schools, accounts, contacts and students -------------------------------------------

    public JsonObject? School(int schoolId) => Find("Schools", "SchoolID", schoolId);

    public JsonObject? Account(string email) => Rows("Accounts").FirstOrDefault(a => string.Equals(a.Str("Email"), email, StringComparison.OrdinalIgnoreCase));

    public JsonObject Contact(int userId) => Get("Contacts", "UserID", userId);

    public JsonObject Student(int studentId) => Get("Students", "ID", studentId);

    public IEnumerable<JsonObject> ContactsOf(JsonObject account) => account.Ints("UserIDs").Select(Contact);

    /// <summary>The hash the servers store and compare: SHA-256 of the UTF-8 password, as Base64.</summary>
    public static string HashPassword(string password) => Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));

    // ---- sign-in sessions --------------------------------------------------------------------

    /// <summary>A signed token that carries the account, school and expiry: "claims.signature", both hex.</summary>
    public Session StartSession(JsonObject account, int schoolId)
    {
        var expiresAt = DateTimeOffset.UtcNow.AddHours(8);
        var claims = Convert.ToHexString(Encoding.UTF8.GetBytes($"{account.Str("Email")}|{schoolId}|{expiresAt.ToUnixTimeSeconds()}"));
        return new Session(claims + "." + Sign(claims), account.Str("Email"), schoolId, expiresAt);
    }

    private string Sign(string claims) => Convert.ToHexString(HMACSHA256.HashData(_tokenKey, Encoding.ASCII.GetBytes(claims)));

    /// <summary>The six codes the bank page sends back (success, failure, cancel, expiry, error, pending), by token.</summary>
    public Dictionary<string, List<int>> CardPaymentReturns { get; } = new();

    public Session? FindSession(string token)
    {
        var parts = token.Split('.');
        if (parts.Length != 2 || parts[1] != Sign(parts[0])) return null;
        var claims = Encoding.UTF8.GetString(Convert.FromHexString(parts[0])).Split('|');
        var session = new Session(token, claims[0], int.Parse(claims[1]), DateTimeOffset.FromUnixTimeSeconds(long.Parse(claims[2])));
        return session.ExpiresAt > DateTimeOffset.UtcNow ? session : null;
    }

    // ---- for tests only ----------------------------------------------------------------------

    /// <summary>
    /// Marks a card payment as taken, as the bank would. The server itself never does this (it can't
    /// take card payments); only a test calls it, in-process.
    /// </summary>
    public void MarkCardPaymentTaken(string orderNumber)
    {
        Gate.Wait();
        try
        {
            var order = Rows("Orders").FirstOrDefault(o => o.Str("OrderNumber") == orderNumber) ?? throw new ArgumentException("No order " + orderNumber);
            Routes.OrderRoutes.CompletePayment(this, order);
        }
        finally
        {
            Gate.Release();
        }
    }
}

/// <summary>A signed-in account at one school, found by its bearer token.</summary>
public sealed record Session(string Token, string Email, int SchoolId, DateTimeOffset ExpiresAt);

/// <summary>Thrown by a route to answer with a status code and a short text.</summary>
public sealed class HttpError(int statusCode, string message) : Exception(message)
{
    public int StatusCode { get; } = statusCode;
}
