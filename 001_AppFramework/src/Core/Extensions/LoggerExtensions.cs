using Serilog;

namespace AppFramework.Core.Extensions;

public static class LoggerExtensions
{
    /// <summary>
    /// A logger whose events carry the app event's name (EventName) and, when given, its detail
    /// (EventDetail).
    /// </summary>
    public static ILogger AppEvent(this ILogger logger, string eventName, string? detail = null)
    {
        var eventLogger = logger.ForContext("EventName", eventName);
        if (!string.IsNullOrEmpty(detail))
        {
            eventLogger = eventLogger.ForContext("EventDetail", detail);
        }

        return eventLogger;
    }
}
