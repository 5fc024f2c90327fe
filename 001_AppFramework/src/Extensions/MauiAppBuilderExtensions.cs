using AppFramework.AppServices;
using AppFramework.Controls.ListSelection;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Contracts.Persistence;
using AppFramework.HandlerMappers;
using Microsoft.Extensions.Configuration;
using Syncfusion.Maui.Core.Hosting;
using Syncfusion.Licensing;
using Plugin.Fingerprint;
using Microsoft.Extensions.DependencyInjection;

#if ANDROID
using Android.App;
using Microsoft.Maui.ApplicationModel;
#endif

namespace AppFramework.Extensions;

public static class MauiAppBuilderExtensions
{
    public static MauiAppBuilder UseWelnelorAppFramework(this MauiAppBuilder builder)
    {
        builder
            .ConfigureSyncfusionCore()
            .UseWelnelorAppFrameworkServices()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("Inter-Thin.ttf", "Inter-100");
                fonts.AddFont("Inter-ExtraLight.ttf", "Inter-200");
                fonts.AddFont("Inter-Light.ttf", "Inter-300");
                fonts.AddFont("Inter-Regular.ttf", "Inter-400");
                fonts.AddFont("Inter-Medium.ttf", "Inter-500");
                fonts.AddFont("Inter-SemiBold.ttf", "Inter-600");
                fonts.AddFont("Inter-Bold.ttf", "Inter-700");
                fonts.AddFont("Inter-ExtraBold.ttf", "Inter-800");
                fonts.AddFont("Inter-Black.ttf", "Inter-900");

                fonts.AddFont("fa-brands-400.ttf", "Brands");
                fonts.AddFont("fa-duotone-900.ttf", "Duotone");
                fonts.AddFont("fa-light-300.ttf", "Light");
                fonts.AddFont("fa-regular-400.ttf", "Regular");
                fonts.AddFont("fa-solid-900.ttf", "Solid");
                fonts.AddFont("fa-thin-100.ttf", "Thin");
            });

        WelnelorHandlerMappers.Init();

        SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

#if ANDROID
        CrossFingerprint.SetCurrentActivityResolver(() => Platform.CurrentActivity);
#endif

        return builder;
    }

    public static MauiAppBuilder ConfigureAppSettings(this MauiAppBuilder builder, System.Reflection.Assembly assembly, string resource)
    {
        using var stream = assembly.GetManifestResourceStream(resource);
        var config = new ConfigurationBuilder()
            .AddJsonStream(stream!)
            .Build();

        builder.Configuration.AddConfiguration(config);

        return builder;
    }

    private static MauiAppBuilder UseWelnelorAppFrameworkServices(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<IPersistenceService, EssentialsPersistenceService>();

        builder.Services.AddSingleton<IBottomSheetService, BottomSheetService>();
        // The sheet of the page service's selection lists.
        builder.Services.AddTransientBottomSheet<ListSelectionView, ListSelectionViewModel>();
        builder.Services.AddSingleton<IAppInformationService, AppInformationService>();
        builder.Services.AddSingleton<IPinService, PinService>();
        builder.Services.AddTransient<IBiometricService, BiometricService>();
        builder.Services.AddTransient<IDocumentService, DocumentService>();

        return builder;
    }
}
