// Stand-in for Syncfusion.Maui.Core.Hosting (ConfigureSyncfusionCore), which is not served here.
// The stand-in controls are made of MAUI's own views, so there are no handlers to register.
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.Core")]

namespace Syncfusion.Maui.Core.Hosting;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder ConfigureSyncfusionCore(this MauiAppBuilder builder) => builder;
}
