// Stand-in for Microsoft.AppCenter.Crashes, which is not served here. A plain stand-in: no crash
// report is kept or sent on this machine, so SendingErrorReport is never raised.
namespace Microsoft.AppCenter.Crashes;

public static class Crashes
{
    public static event EventHandler<SendingErrorReportEventArgs> SendingErrorReport;
}

public class SendingErrorReportEventArgs : EventArgs
{
    public ErrorReport Report { get; init; }
}

public class ErrorReport
{
    public string StackTrace { get; init; }
    public DateTimeOffset AppStartTime { get; init; }
    public DateTimeOffset AppErrorTime { get; init; }
    public AndroidErrorDetails AndroidDetails { get; init; }
    public AppleErrorDetails AppleDetails { get; init; }
}

public class AndroidErrorDetails
{
}

public class AppleErrorDetails
{
}
