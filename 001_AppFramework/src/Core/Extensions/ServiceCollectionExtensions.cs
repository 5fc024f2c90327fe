using AppFramework.Core.Contracts.Persistence;
using AppFramework.Core.Contracts.WebServices.Authentication;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Persistence;
using AppFramework.Core.WebServices;

namespace AppFramework.Core.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers the framework's options, service executor, authentication, base address store and
    /// object stores. The app registers IPersistenceService and its own account store, token
    /// provider, context provider and environment.
    /// </summary>
    public static IServiceCollection UseAppFrameworkCoreServices(this IServiceCollection services, Action<AppFrameworkOptions>? configureOptions = null)
    {
        // The options are made when first asked for, so configureOptions reads the configuration
        // as it is once the app is built.
        services.AddSingleton(_ =>
        {
            var options = new AppFrameworkOptions();
            configureOptions?.Invoke(options);
            return options;
        });

        services.AddSingleton<IServiceExecutor, ServiceExecutor>();
        services.AddSingleton<IAuthenticationService, AuthenticationService>();

        // One store answers both interfaces, so both see the same addresses.
        services.AddSingleton<BaseAddressStore>();
        services.AddSingleton<IBaseAddressStore>(x => x.GetRequiredService<BaseAddressStore>());
        services.AddSingleton<IBaseAddressProvider>(x => x.GetRequiredService<BaseAddressStore>());

        services.AddSingleton<IPersistentObjectStore, PersistentObjectStore>();
        services.AddSingleton<ICacheObjectStore, CacheObjectStore>();

        return services;
    }

    /// <summary>
    /// Registers the page and its page model as transient and the page under the Shell route.
    /// </summary>
    public static IServiceCollection AddTransientWithShellRoute<TPage, TPageModel>(this IServiceCollection services, string route)
        where TPage : Page
        where TPageModel : class
    {
        services.AddTransient<TPage>();
        services.AddTransient<TPageModel>();
        Routing.RegisterRoute(route, typeof(TPage));

        return services;
    }
}
