/*
 * Builds the app shell with its model as binding context. Whenever an "UpdateTabVisibility" string
 * arrives on the default messenger, it shows or hides the store and announcements tabs to match
 * the school configuration. Every shell navigation is logged with its target and current location.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using ParentApp.Core.Contracts.Environment;
using AppFramework.Core.Extensions;
using Serilog;
using AppFramework.Core.Constants;

namespace ParentApp.Core
{
    public partial class AppShell : Shell
    {
        private readonly IAppEnvironment _appEnvironment;

        public AppShell(AppShellModel shellModel, IAppEnvironment appEnvironment)
        {
            _appEnvironment = appEnvironment;

            // The model is set before InitializeComponent; the handler is registered after it
            // because it uses the named tab elements that InitializeComponent creates.
            BindingContext = shellModel;
            InitializeComponent();

            // Define a generic handler for all messages where the sender is not important (type should be object)
            WeakReferenceMessenger.Default.Register<string>(this, (sender, message) =>
            {
                // Every string sent on the default messenger reaches this handler, including
                // "OnResume" and "OnSleep" from App; only this value changes anything.
                if (message == "UpdateTabVisibility")
                {
                    // The store tab needs both a products page and the payment module flag; a
                    // products page with the flag false keeps the tab hidden.
                    ShellContentStore.IsVisible = _appEnvironment.SchoolConfiguration.ProductsPage != null && _appEnvironment.SchoolConfiguration.QUALEDOROnlinePaymentModuleEnabled;
                    ShellContentAnnouncements.IsVisible = _appEnvironment.SchoolConfiguration.AnnouncementsPage != null;
                }
            });
        }

        protected override void OnNavigating(ShellNavigatingEventArgs args)
        {
            base.OnNavigating(args);

            // Current is read with ?. so a navigation with no current state logs a null location
            // instead of throwing.
            Log.ForContext<AppShell>()
                .AppEvent(AppEvent.ShellNavigating)
                .Information("Navigation to {Target} from {CurrentLocation}", args.Target.Location, args.Current?.Location);
        }
    }

    /// <summary>
    /// Set as the shell's BindingContext, exposing the shared app environment to its bindings.
    /// </summary>
    public class AppShellModel : ObservableObject
    {
        public IAppEnvironment AppEnvironment { get; }

        public AppShellModel(IAppEnvironment appEnvironment) 
        { 
            AppEnvironment = appEnvironment;
        }
    }
}
