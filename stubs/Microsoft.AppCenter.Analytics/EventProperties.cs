// Stand-in for Microsoft.AppCenter.Analytics (EventProperties), which is not served here: the
// named values of one analytics event, filled by a collection initializer.
namespace Microsoft.AppCenter.Analytics;

public class EventProperties : Dictionary<string, string>
{
}
