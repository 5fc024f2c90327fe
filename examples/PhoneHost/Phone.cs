using System.Globalization;
using System.Reflection;
using Microsoft.Maui.Handlers;

namespace PhoneHost;

/// <summary>
/// Does the phone's part for an app: its main thread, its Essentials, the app's start as the
/// platform makes it (CreateMauiApp, the app's window, the window's lifecycle), and a screen that
/// shows the app as text and takes a finger's commands (<see cref="PhoneScreen"/>).
/// One phone a process: MAUI keeps the app, dispatcher and Essentials in statics.
/// </summary>
public sealed class Phone
{
    Phone(PhoneDispatcher dispatcher, MauiApp mauiApp, Window window, PhoneScreen screen)
    {
        Dispatcher = dispatcher;
        MauiApp = mauiApp;
        Window = window;
        Screen = screen;
    }

    public PhoneDispatcher Dispatcher { get; }

    public MauiApp MauiApp { get; }

    public Window Window { get; }

    /// <summary>Show, tap, type, pick, back, tab: each returns the text it prints.</summary>
    public PhoneScreen Screen { get; }

    /// <summary>
    /// Starts the app: <paramref name="createMauiApp"/> is the app's MauiProgram.CreateMauiApp,
    /// <paramref name="folder"/> holds what the phone keeps between starts (preferences, secure
    /// storage, app data, cache), <paramref name="notify"/> gets what the phone does outside the
    /// app (a browser or launcher opening, an error the app let escape).
    /// </summary>
    public static Phone Start(string folder, Func<MauiApp> createMauiApp, Assembly appAssembly, Action<string> notify)
    {
        // The phone's locale (a UK phone): the app formats ({0:C}, {0:d}) and reads with it on every thread.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-GB");
        var dispatcher = new PhoneDispatcher(exception => notify($"! the app threw {exception}"));
        DispatcherProvider.SetCurrent(dispatcher);
        // The phone's main thread is the dispatcher's loop; MainThread asks it (internal setter).
        typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)!
            .Invoke(null, new object[] { (Func<bool>)(() => !dispatcher.IsDispatchRequired), (Action<Action>)(action => dispatcher.Dispatch(action)) });
        return dispatcher.Invoke(() =>
        {
            PhoneEssentials.SetDefaults(Path.GetFullPath(folder), appAssembly, notify);

            var mauiApp = createMauiApp();
            var rootContext = new MauiContext(mauiApp.Services);
            var application = mauiApp.Services.GetRequiredService<IApplication>();
            IPlatformApplication.Current = new PlatformApplication(mauiApp.Services, application);
            application.Handler = new HostHandler(rootContext);

            // As on Android: the activity asks the app for its window, then raises its
            // lifecycle (created on post-create, activated on resume).
            var dialogs = new PhoneDialogs();
            var window = (Window)application.CreateWindow(new ActivationState(rootContext));
            var windowContext = new MauiContext(dialogs.WindowServices(mauiApp.Services));
            ((IWindow)window).Handler = new HostHandler(windowContext);
            ((IWindow)window).Created();
            ShowPages(window, windowContext);
            ((IWindow)window).Activated();

            return new Phone(dispatcher, mauiApp, window, new PhoneScreen(dispatcher, window, dialogs));
        });
    }

    /// <summary>The user leaves the app and it is closed: paused, stopped, destroyed.</summary>
    public void Quit()
    {
        Dispatcher.Invoke(() =>
        {
            ((IWindow)Window).Deactivated();
            ((IWindow)Window).Stopped();
            ((IWindow)Window).Destroying();
        });
        Dispatcher.Stop();
    }

    /// <summary>
    /// What the platform does with the window's page: gives it a handler in the window's context
    /// (so MAUI's own alerts reach <see cref="PhoneDialogs"/>), and as the shell renderer, makes the
    /// page of the shell content it shows (through the app's container) whenever the shell shows
    /// another item or tab.
    /// </summary>
    static void ShowPages(Window window, IMauiContext windowContext)
    {
        void ShowCurrentContent(Shell shell)
        {
            if (shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController { Page: null } content)
            {
                content.GetOrCreateContent();
            }
        }

        void Watch(Page? page)
        {
            if (page is not null && page.Handler is null)
            {
                page.Handler = new HostPageHandler(windowContext);
            }
            if (page is not Shell shell)
            {
                return;
            }
            shell.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName is nameof(Shell.CurrentItem) or nameof(Shell.CurrentState))
                {
                    ShowCurrentContent(shell);
                }
            };
            ShowCurrentContent(shell);
        }

        window.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(Window.Page))
            {
                Watch(window.Page);
            }
        };
        Watch(window.Page);
    }

    sealed class PlatformApplication(IServiceProvider services, IApplication application) : IPlatformApplication
    {
        public IServiceProvider Services { get; } = services;

        public IApplication Application { get; } = application;
    }

    /// <summary>
    /// What the platform's application and window handlers give MAUI here: the MAUI context
    /// (the app's services), so pages and views are made through the app's container. There are
    /// no platform views and nothing to map.
    /// </summary>
    sealed class HostHandler : ElementHandler<IElement, object>
    {
        public HostHandler(IMauiContext context)
            : base(new PropertyMapper<IElement, HostHandler>())
        {
            SetMauiContext(context);
        }

        protected override object CreatePlatformElement() => new object();
    }

    /// <summary>The same for the window's page.</summary>
    sealed class HostPageHandler : ViewHandler<IView, object>
    {
        public HostPageHandler(IMauiContext context)
            : base(new PropertyMapper<IView, HostPageHandler>())
        {
            SetMauiContext(context);
        }

        protected override object CreatePlatformView() => new object();
    }
}
