// Stand-in for Microsoft.AppCenter.Analytics, which is not served here: the service type handed to
// AppCenter.Start, and TrackEvent. A plain stand-in: there is no App Center service here, so an
// event is sent nowhere.
namespace Microsoft.AppCenter.Analytics;

public static class Analytics
{
    public static void TrackEvent(string name, IDictionary<string, string> properties = null)
    {
    }
}
