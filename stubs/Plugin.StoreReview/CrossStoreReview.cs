// Stand-in for Plugin.StoreReview, which is not served here. A plain stand-in: there is no app
// store on this machine, so a review request shows nothing and its outcome is Unknown.
namespace Plugin.StoreReview;

public static class CrossStoreReview
{
    public static IStoreReview Current { get; } = new StoreReviewImplementation();
}

public interface IStoreReview
{
    Task<ReviewStatus> RequestReview(bool testMode);
}

public enum ReviewStatus
{
    Unknown,
    Succeeded,
    NetworkError
}

internal sealed class StoreReviewImplementation : IStoreReview
{
    public Task<ReviewStatus> RequestReview(bool testMode) => Task.FromResult(ReviewStatus.Unknown);
}
