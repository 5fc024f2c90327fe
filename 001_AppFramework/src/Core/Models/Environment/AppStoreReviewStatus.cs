namespace AppFramework.Core.Models.Environment;

/// <summary>
/// The outcome of the store review prompt. The values are stored as numbers.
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
