// Part of the stand-in school server (see Program.cs): reading and answering JSON.

using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SchoolServer;

public static class Json
{
    /// <summary>Writes text as it is (no \u002B for '+', which would spoil Base64 the app reads as raw text).</summary>
    private static readonly JsonSerializerOptions Writing = new() { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static int Int(this JsonNode? row, string name) => row?[name] switch
    {
        null => 0,
        JsonValue v when v.GetValueKind() == JsonValueKind.String => int.TryParse(v.GetValue<string>(), out var i) ? i : 0,
        JsonValue v when v.GetValueKind() == JsonValueKind.Number => (int)Number(v),
        _ => 0
    };

    public static decimal Dec(this JsonNode? row, string name) => row?[name] switch
    {
        JsonValue v when v.GetValueKind() == JsonValueKind.Number => Number(v),
        JsonValue v when v.GetValueKind() == JsonValueKind.String => decimal.TryParse(v.GetValue<string>(), NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : 0,
        _ => 0
    };

    public static string Str(this JsonNode? row, string name) => row?[name] switch
    {
        null => null!,
        JsonValue v when v.GetValueKind() == JsonValueKind.String => v.GetValue<string>(),
        JsonNode n => n.ToJsonString()
    };

    public static bool Bool(this JsonNode? row, string name) => row?[name] switch
    {
        JsonValue v when v.GetValueKind() == JsonValueKind.True => true,
        JsonValue v when v.GetValueKind() == JsonValueKind.String => bool.TryParse(v.GetValue<string>(), out var b) && b,
        JsonValue v when v.GetValueKind() == JsonValueKind.Number => Number(v) != 0,
        _ => false
    };

    public static DateTime Date(this JsonNode? row, string name) => ParseDate(row.Str(name)) ?? DateTime.MinValue;

    public static DateTime? DateOrNull(this JsonNode? row, string name) => ParseDate(row.Str(name));

    public static DateTime? ParseDate(string? text) =>
        DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;

    public static string Format(DateTime date) => date.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

    public static List<int> Ints(this JsonNode? row, string name) =>
        row?[name] is JsonArray a ? a.Select(n => n is JsonValue v && v.GetValueKind() == JsonValueKind.Number ? (int)Number(v) : int.Parse(n!.GetValue<string>())).ToList() : new List<int>();

    /// <summary>A number, whether it was read from JSON or set from an int or decimal here.</summary>
    private static decimal Number(JsonValue v) =>
        v.TryGetValue<decimal>(out var d) ? d : v.TryGetValue<int>(out var i) ? i : v.TryGetValue<long>(out var l) ? l : (decimal)v.GetValue<double>();

    public static JsonArray Array(this JsonNode? row, string name)
    {
        if (row![name] is not JsonArray a)
        {
            a = new JsonArray(SchoolData.NodeOptions);
            row[name] = a;
        }
        return a;
    }

    public static JsonObject Copy(this JsonObject row) => (JsonObject)row.DeepClone();

    /// <summary>A copy of the row without the named properties (data kept for the server's own use).</summary>
    public static JsonObject Without(this JsonObject row, params string[] names)
    {
        var copy = row.Copy();
        foreach (var name in names) copy.Remove(name);
        return copy;
    }

    public static JsonArray ToJsonArray(this IEnumerable<JsonNode?> rows)
    {
        var array = new JsonArray(SchoolData.NodeOptions);
        foreach (var row in rows) array.Add(row?.Parent == null ? row : row.DeepClone());
        return array;
    }

    public static JsonObject Obj(params (string Name, JsonNode? Value)[] properties)
    {
        var o = new JsonObject(SchoolData.NodeOptions);
        foreach (var (name, value) in properties) o[name] = value?.Parent == null ? value : value.DeepClone();
        return o;
    }

    /// <summary>{ "Table": rows } — the shape of the app's TableContainer&lt;T&gt;.</summary>
    public static JsonObject TableContainer(IEnumerable<JsonNode?> rows, string tableName = "Table") => Obj((tableName, rows.ToJsonArray()));

    // ---- answers --------------------------------------------------------------------------

    public static IResult Answer(JsonNode? node) => Results.Content(node?.ToJsonString(Writing) ?? "null", "application/json");

    public static IResult AnswerList(IEnumerable<JsonNode?> rows) => Answer(rows.ToJsonArray());

    /// <summary>A JSON string literal, e.g. "data:image/jpg;base64,..." with its quotes.</summary>
    public static IResult AnswerString(string text) => Results.Content(JsonSerializer.Serialize(text, Writing), "application/json");

    /// <summary>Text as it is, e.g. a number the app parses with decimal.Parse.</summary>
    public static IResult AnswerRaw(string text) => Results.Content(text, "text/plain");

    public static async Task<JsonNode?> ReadBody(HttpContext context)
    {
        using var reader = new StreamReader(context.Request.Body);
        var text = await reader.ReadToEndAsync();
        return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, SchoolData.NodeOptions);
    }

    public static async Task<JsonObject> ReadObject(HttpContext context) =>
        await ReadBody(context) as JsonObject ?? throw new HttpError(400, "A JSON object body is needed");
}
