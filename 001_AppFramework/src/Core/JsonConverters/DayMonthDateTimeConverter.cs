/*
 * Reading checks the token in a fixed order: a null token, a date the reader has already parsed,
 * blank text, then the exact day/month formats, and last a general invariant-culture parse.
 */
using System.Globalization;
using Newtonsoft.Json;

namespace AppFramework.Core.JsonConverters;

/// <summary>
/// Reads and writes dates as day/month/year ("dd/MM/yyyy"), the way the school servers send them.
/// Reading also takes ISO dates. For DateTime? an empty value reads as null.
/// </summary>
public class DayMonthDateTimeConverter : JsonConverter
{
    private const string DayMonthFormat = "dd/MM/yyyy";

    /// <summary>
    /// Tried together by TryParseExact, with padded and unpadded day and month, with or without a
    /// time and seconds.
    /// </summary>
    private static readonly string[] ReadFormats =
    {
        "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yyyy HH:mm:ss", "d/M/yyyy H:mm:ss", "dd/MM/yyyy HH:mm", "d/M/yyyy H:mm"
    };

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            // A non-nullable DateTime gets DateTime.MinValue (its default) instead of failing.
            return objectType == typeof(DateTime?) ? null : default(DateTime);
        }

        if (reader.TokenType == JsonToken.Date)
        {
            // This case only arises when the reader parses dates itself; the DateTimeOffset form
            // keeps its clock time and drops the offset.
            return reader.Value is DateTimeOffset offset ? offset.DateTime : (DateTime)reader.Value!;
        }

        var text = reader.Value?.ToString();
        if (string.IsNullOrWhiteSpace(text))
        {
            return objectType == typeof(DateTime?) ? null : default(DateTime);
        }

        if (DateTime.TryParseExact(text, ReadFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dayMonth))
        {
            return dayMonth;
        }

        // The ISO fallback; RoundtripKind keeps a trailing Z or offset in the result's Kind. Text
        // that fits no format throws FormatException here.
        return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        if (value is DateTime date)
        {
            writer.WriteValue(date.ToString(DayMonthFormat, CultureInfo.InvariantCulture));
            return;
        }

        // Any value that is not a DateTime, including a null DateTime?, is written as JSON null.
        writer.WriteNull();
    }
}
