/*
 * Shows one bottom sheet at a time. It looks up a registered view type, either by its view-model
 * type or by a string name, resolves that view from the service provider and wraps it in a new
 * SfBottomSheet. The static AddTransientBottomSheet methods must run first: they fill two static
 * maps shared by every instance and register the types as transient services. Each show dismisses
 * any sheet still held in _bottomSheet, and DismissAsync clears that field so the next show starts
 * fresh.
 */
using AppFramework.Controls.BottomSheet;
using AppFramework.Core.Contracts.AppServices;
using System.ComponentModel;

namespace AppFramework.AppServices;

public class BottomSheetService : IBottomSheetService
{
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Holds the sheet currently shown, or null; only one is tracked, so opening another replaces
    /// it.
    /// </summary>
    private SfBottomSheet _bottomSheet;
    /// <summary>
    /// Static, so registrations made at startup are seen by every instance; registering the same
    /// key again overwrites the earlier mapping.
    /// </summary>
    private static readonly Dictionary<Type, Type> ViewModelToViewMappings = new();
    private static readonly Dictionary<string, Type> StringToViewMappings = new();

    public BottomSheetService(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public async Task ShowBottomSheetAsync<TViewModel>(Func<TViewModel, Task> onPresenting)
        where TViewModel : INotifyPropertyChanged
    {
        if (_bottomSheet != null)
        {
            // Closes the previous sheet before building a new one, so two are never tracked at
            // once.
            await DismissAsync();
        }

        var sheetView = GetBottomSheet(typeof(TViewModel));
        // The view model comes from the container, and onPresenting is awaited before the sheet is
        // created, so it can load data before anything appears.
        var viewModel = _serviceProvider.GetRequiredService<TViewModel>();
        sheetView.BindingContext = viewModel;
        await onPresenting(viewModel);

        // The template returns the same already-bound instance instead of building a new view.
        var sheetTemplate = new DataTemplate(() => sheetView);

        _bottomSheet = new SfBottomSheet
        {
            ContentTemplate = sheetTemplate
        };

        // When the shell's current section presents a ContentPage, the sheet is anchored to that
        // page's content and copies the content's width as it is right now.
        if (
            ((IShellSectionController)Shell.Current.CurrentItem.CurrentItem).PresentedPage
                is ContentPage contentPage
        )
        {
            _bottomSheet.RelativeView = contentPage.Content;
            _bottomSheet.WidthRequest = _bottomSheet.RelativeView.Width;
        }

        _bottomSheet.Show(false);
    }

    public async Task ShowBottomSheetAsync<TViewModel>(string registeredName, TViewModel viewModel)
        where TViewModel : INotifyPropertyChanged
    {
        if (_bottomSheet != null)
        {
            await DismissAsync();
        }

        // Unlike the generic overload, the caller supplies the view model, so none is resolved
        // from the container.
        var sheetView = GetBottomSheet(registeredName);
        sheetView.BindingContext = viewModel;

        var sheetTemplate = new DataTemplate(() => sheetView);

        _bottomSheet = new SfBottomSheet
        {
            ContentTemplate = sheetTemplate
        };

        if (
            ((IShellSectionController)Shell.Current.CurrentItem.CurrentItem).PresentedPage
                is ContentPage contentPage
        )
        {
            _bottomSheet.RelativeView = contentPage.Content;
            _bottomSheet.WidthRequest = _bottomSheet.RelativeView.Width;
        }

        _bottomSheet.Show(false);
    }

    public Task DismissAsync()
    {
        if (_bottomSheet != null)
        {
            _bottomSheet.Dismiss();
            // Clearing the field lets Resize and later shows see that nothing is open.
            _bottomSheet = null;
        }

        // Dismiss runs synchronously, so the returned task is already complete.
        return Task.CompletedTask;
    }

    public void Resize()
    {
        // Does nothing when no sheet is open.
        _bottomSheet?.Refresh();
    }

    public static void AddTransientBottomSheet<TBottomSheetView, TBottomSheetViewModel>(
        IServiceCollection services
    )
        where TBottomSheetView : WelnelorBottomSheet
        where TBottomSheetViewModel : INotifyPropertyChanged
    {
        ViewModelToViewMappings[typeof(TBottomSheetViewModel)] = typeof(TBottomSheetView);

        services.AddTransient(typeof(TBottomSheetView));
        services.AddTransient(typeof(TBottomSheetViewModel));
    }

    public static void AddTransientBottomSheet<TBottomSheetView>(
        IServiceCollection services,
        string registeredName
    )
        where TBottomSheetView : WelnelorBottomSheet
    {
        StringToViewMappings[registeredName] = typeof(TBottomSheetView);

        services.AddTransient(typeof(TBottomSheetView));
    }

    private WelnelorBottomSheet GetBottomSheet(Type viewModelType)
    {
        // An unregistered key throws KeyNotFoundException from the dictionary indexer before this
        // check; the InvalidOperationException covers only a mapped type that the provider does
        // not resolve to a WelnelorBottomSheet.
        if (_serviceProvider.GetService(ViewModelToViewMappings[viewModelType])
            is not WelnelorBottomSheet bottomSheet)
        {
            throw new InvalidOperationException($"Unable to resolve popup type for {viewModelType} please make sure that you have called {nameof(AddTransientBottomSheet)}");
        }

        return bottomSheet;
    }

    private WelnelorBottomSheet GetBottomSheet(string registeredName)
    {
        if (_serviceProvider.GetService(StringToViewMappings[registeredName])
            is not WelnelorBottomSheet bottomSheet)
        {
            throw new InvalidOperationException($"Unable to resolve popup type for {registeredName} please make sure that you have called {nameof(AddTransientBottomSheet)}");
        }

        return bottomSheet;
    }
}
