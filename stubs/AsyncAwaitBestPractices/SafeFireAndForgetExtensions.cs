// Stand-in for AsyncAwaitBestPractices (SafeFireAndForget), which is not served here.
namespace AsyncAwaitBestPractices;

public static class SafeFireAndForgetExtensions
{
    /// <summary>
    /// Runs the task without awaiting it. An exception it throws goes to onException; without
    /// onException it is rethrown, as by the package.
    /// </summary>
    public static async void SafeFireAndForget(this Task task, Action<Exception> onException = null, bool continueOnCapturedContext = false)
    {
        try
        {
            await task.ConfigureAwait(continueOnCapturedContext);
        }
        catch (Exception exception) when (onException is not null)
        {
            onException(exception);
        }
    }
}
