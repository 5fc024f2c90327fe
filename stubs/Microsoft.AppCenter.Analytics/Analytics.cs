// Stand-in for Microsoft.AppCenter.Analytics, which is not served here: the service type handed to
// AppCenter.Start. A plain stand-in that sends nothing anywhere.
namespace Microsoft.AppCenter.Analytics;

public static class Analytics
{
}
