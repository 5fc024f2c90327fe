namespace AppFramework.Core.Constants;

/// <summary>
/// Names of the app events written to the log (the EventName property, see LoggerExtensions.AppEvent).
/// </summary>
public static class AppEvent
{
    public const string AppInit = "App Init";
    public const string AppStart = "App Start";
    public const string AppSleep = "App Sleep";
    public const string AppResume = "App Resume";
    public const string ForceUpdate = "Force Update";
    public const string ShellNavigating = "Shell Navigating";
    public const string DisplayStoreReviewDialog = "Display Store Review Dialog";
    public const string HttpTransaction = "Http Transaction";
    public const string FailedHttpTransaction = "Failed Http Transaction";
}
