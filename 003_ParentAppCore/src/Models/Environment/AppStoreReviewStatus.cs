namespace ParentApp.Core.Models.Environment;

/// <summary>
/// The parent's answer to the app store review prompt. NotProcessed (1) is the status before the
/// prompt has been answered.
/// </summary>
public enum AppStoreReviewStatus
{
    NotProcessed = 1,
    Succeeded,
    Cancelled,
    NotNow,
    Error,
    NetworkError
}
