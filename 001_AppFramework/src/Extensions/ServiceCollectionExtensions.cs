/*
 * Fluent IServiceCollection wrappers that pass bottom sheet registrations on to
 * BottomSheetService's static helpers and return the collection for chaining.
 */
using AppFramework.AppServices;
using AppFramework.Controls.BottomSheet;
using Microsoft.Extensions.DependencyInjection;
using System.ComponentModel;

namespace AppFramework.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Pairs a sheet view with a view model type that implements INotifyPropertyChanged.
    /// </summary>
    public static IServiceCollection AddTransientBottomSheet<TBottomSheetView, TBottomSheetViewModel>(this IServiceCollection services)
        where TBottomSheetView : WelnelorBottomSheet
        where TBottomSheetViewModel : INotifyPropertyChanged
    {
        BottomSheetService.AddTransientBottomSheet<TBottomSheetView, TBottomSheetViewModel>(services);
        return services;
    }

    /// <summary>
    /// Registers a sheet view under a given name, with no view model type.
    /// </summary>
    public static IServiceCollection AddTransientBottomSheet<TBottomSheetView>(this IServiceCollection services, string registeredName)
        where TBottomSheetView : WelnelorBottomSheet
    {
        BottomSheetService.AddTransientBottomSheet<TBottomSheetView>(services, registeredName);
        return services;
    }
}
