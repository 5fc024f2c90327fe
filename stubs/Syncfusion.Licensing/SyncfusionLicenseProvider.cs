// Stand-in for Syncfusion.Licensing (SyncfusionLicenseProvider), which is not served here.
// It keeps the key it is given and never treats any key as valid: no key is made or checked here.
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    private static string _registeredLicenseKey;

    public static void RegisterLicense(string licenseKey)
    {
        _registeredLicenseKey = licenseKey;
    }
}
