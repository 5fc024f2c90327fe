// Stand-in for Microsoft.AppCenter (the App Center SDK core), which is not served here.
// A plain stand-in: it keeps what it is told and sends nothing anywhere.
namespace Microsoft.AppCenter;

public static class AppCenter
{
    private static string _countryCode;
    private static string _appSecret;
    private static readonly List<Type> _startedServices = new();

    public static void SetCountryCode(string countryCode)
    {
        _countryCode = countryCode;
    }

    public static void Start(string appSecret, params Type[] services)
    {
        _appSecret = appSecret;
        _startedServices.AddRange(services);
    }
}
