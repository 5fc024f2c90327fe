/*
 * Hosts the application: it uses the injected shell as the main page, gives each new window a set
 * size, and writes a structured log entry on every start, resume and sleep. Each lifecycle entry
 * passes through four enrichers that attach accounts, device, display and version-tracking
 * properties. Each enricher swallows its own failure, so the entry is still written. Resume and
 * sleep are also broadcast as the strings "OnResume" and "OnSleep" on the default weak-reference
 * messenger. On resume a progress HUD covers a minimum-version check, which either presents the
 * force-update page and stops or lets the app environment resume.
 */
using Serilog;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System;
using System.Linq;
using ParentApp.Core.Contracts.Environment;
using AppFramework.Core.Contracts.AppServices;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using ParentApp.Core.Contracts.AppServices;
using AppFramework.Core.Extensions;
using AppFramework.Core.Constants;
using ParentApp.Core.Models.Environment;

namespace ParentApp.Core
{
    public partial class App : Application
    {
        private readonly IPageService _pageService;
        private readonly IAppEnvironment _appEnvironment;
        private readonly IAppInformationService _appInformationService;
        private readonly IAccountStore _accountStore;
        /// <summary>
        /// Logger bound to the App source context; each enricher derives a new logger from it with
        /// ForContext rather than changing this one.
        /// </summary>
        private readonly ILogger _logger;

        public App(AppShell appShell, IPageService pageService, IAppEnvironment appEnvironment, IAppInformationService appInformationService, IAccountStore accountStore)
        {
            _logger = Log.ForContext<App>();

            _pageService = pageService;
            _appEnvironment = appEnvironment;
            _appInformationService = appInformationService;
            _accountStore = accountStore;

            InitializeComponent();
            // The injected shell becomes the root page; navigation logging and tab visibility are
            // handled there.
            MainPage = appShell;
        }

        protected override Window CreateWindow(IActivationState activationState)
        {
            Window window = base.CreateWindow(activationState);

            // Every window created here gets 320 by 568 before it is returned.
            window.Width = 320;
            window.Height = 568;

            return window;
        }

        protected override void OnStart()
        {
            base.OnStart();
            LogAppLifecycleEvent(AppEvent.AppStart);
        }

        /// <summary>
        /// async void because it overrides a void lifecycle method. The try/catch logs failures
        /// from the version check or the environment resume instead of letting them escape. The log
        /// call and message send above the try are outside it.
        /// </summary>
        protected override async void OnResume()
        {
            LogAppLifecycleEvent(AppEvent.AppResume);

            // Sent before the version check, so subscribers hear of the resume even when a force
            // update follows.
            CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Send(CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default, "OnResume");

            base.OnResume();

            try
            {
                _pageService.DisplayProgressHUD();

                bool validVersion = await _appInformationService.ValidateMinimumAppVersion();

                if (!validVersion)
                {
                    _logger.AppEvent(AppEvent.ForceUpdate).Information($"App Event: {AppEvent.ForceUpdate} - Minimum app version not valid");

                    // The HUD is hidden before awaiting the force-update page so it is not shown
                    // over it; the finally block still runs after the return below.
                    _pageService.DismissProgressHUD();

                    await _pageService.PresentForceUpdateAsync();

                    return;
                }

                // Reached only when the installed version passes the minimum check.
                await _appEnvironment.ResumeAsync();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "AppEnvironment - Resume failed");
            }
            finally
            {
                // Runs on every path: normal completion, the early return after a force update, or
                // a caught exception.
                _pageService.DismissProgressHUD();
            }
        }

        protected override void OnSleep()
        {
            LogAppLifecycleEvent(AppEvent.AppSleep);
            CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Send(CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default, "OnSleep");
            base.OnSleep();
        }

        /// <summary>
        /// The event tag comes first, then accounts, device, display and version data. A step whose
        /// data can't be read returns the logger it was given, so only that source's properties are
        /// missing.
        /// </summary>
        private void LogAppLifecycleEvent(string eventName)
        {
            ILogger logger = _logger.AppEvent(eventName);
            logger = AddAccountsData(logger);
            logger = AddDeviceInfoData(logger);
            logger = AddDisplayInfoData(logger);
            logger = AddVersionTrackingData(logger);

            logger.Information($"App Lifecycle Event: {eventName}");
        }

        private ILogger AddDeviceInfoData(ILogger logger)
        {
            try
            {
                // Values are read at the moment of the event; the true flag in ForContext
                // destructures the object so each field becomes its own property rather than one
                // string.
                var DeviceInfoCapture = new
                {
                    Model = DeviceInfo.Current.Model,
                    Manufacturer = DeviceInfo.Current.Manufacturer,
                    Name = DeviceInfo.Current.Name,
                    Version = DeviceInfo.Current.VersionString,
                    Idiom = DeviceInfo.Current.Idiom.ToString(),
                    Device = DeviceInfo.Current.Platform.ToString()
                };

                logger = logger.ForContext("DeviceInfo", DeviceInfoCapture, true);
            }
            catch
            {
            }

            return logger;
        }

        private ILogger AddDisplayInfoData(ILogger logger)
        {
            try
            {
                var DisplayInfoCapture = new
                {
                    Width = DeviceDisplay.MainDisplayInfo.Width,
                    Height = DeviceDisplay.MainDisplayInfo.Height,
                    Density = DeviceDisplay.MainDisplayInfo.Density,
                    Orientation = DeviceDisplay.MainDisplayInfo.Orientation,
                    Rotation = DeviceDisplay.MainDisplayInfo.Rotation,
                    RefreshRate = DeviceDisplay.MainDisplayInfo.RefreshRate
                };

                logger = logger.ForContext("DisplayInfo", DisplayInfoCapture, true);
            }
            catch
            {
            }

            return logger;
        }

        private ILogger AddVersionTrackingData(ILogger logger)
        {
            try
            {
                // Destructures the version-tracking object itself, so its public properties are
                // captured as they read at this call.
                logger = logger.ForContext("VersionTracking", VersionTracking.Default, true);
            }
            catch
            {
            }

            return logger;
        }

        private ILogger AddAccountsData(ILogger logger)
        {
            try
            {
                // With no selected account nothing is added, not even the account list.
                if (!_accountStore.HasSelectedAccount())
                {
                    return logger;
                }

                // ToList enumerates the store here, inside the try, so an enumeration failure is
                // swallowed and the logged list is a fixed snapshot.
                var accounts = _accountStore.GetAccounts().ToList();
                logger = logger.ForContext("Accounts", accounts, true);

                logger = logger.ForContext("SelectedAccount", _accountStore.GetSelectedAccount(), true);
            }
            catch
            {
            }

            return logger;
        }
    }
}
