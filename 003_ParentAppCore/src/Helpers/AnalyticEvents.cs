namespace ParentApp.Core.Helpers;

/// <summary>
/// Names of the events sent to app analytics.
/// </summary>
public static class AnalyticEvents
{
    public const string WraparoundCarePage = "Wraparound Care Page";
}
