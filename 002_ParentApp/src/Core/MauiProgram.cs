/*
 * Builds the MAUI app by chaining extension methods on the builder. The chain loads embedded app
 * settings, adds the community toolkit and app framework, and registers pages, page models, bottom
 * sheets and app services with the dependency-injection container. After Build, the finished
 * service provider is published through the static WelnelorServiceProvider, so later code,
 * including the two init steps here, can resolve services without constructor injection. The cache
 * store is then started, and the global Serilog logger is built from the "AppFrameworkOptions"
 * configuration section. App Center crash and analytics reporting starts during building, and its
 * crash hook writes to whatever Serilog logger is current when a report is sent.
 */
using System.Reflection;
using CommunityToolkit.Maui;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ParentApp.Pages.Startup;
using ParentApp.Core.PageModels.Startup;
using Microsoft.Extensions.Localization;
using ParentApp.Core.Constants;
using ParentApp.Pages.Tabs.MyChild;
using ParentApp.Core.PageModels.Tabs.MyChild;
using ParentApp.Pages.Tabs.MyChild.Attendance;
using ParentApp.Core.PageModels.Tabs.MyChild.Attendance;
using ParentApp.Pages.Tabs.MyChild.Timetable;
using ParentApp.Core.PageModels.Tabs.MyChild.Timetable;
using ParentApp.Pages.Tabs.MyChild.Behaviour;
using ParentApp.Core.PageModels.Tabs.MyChild.Behaviour;
using ParentApp.Pages.Tabs.MyChild.Exams;
using ParentApp.Core.PageModels.Tabs.MyChild.Exams;
using ParentApp.Pages.Tabs.MyChild.Detentions;
using ParentApp.Core.PageModels.Tabs.MyChild.Detentions;
using ParentApp.Pages.Tabs.MyChild.Homeworks;
using ParentApp.Core.PageModels.Tabs.MyChild.Homeworks;
using ParentApp.Pages.Tabs.MyChild.OnReport;
using ParentApp.Core.PageModels.Tabs.MyChild.OnReport;
using ParentApp.Pages.Tabs.MyChild.ParentalConsent;
using ParentApp.Core.PageModels.Tabs.MyChild.ParentalConsent;
using ParentApp.Pages.Tabs.MyChild.Reports;
using ParentApp.Core.PageModels.Tabs.MyChild.Reports;
using ParentApp.Pages.Tabs.MyChild.SchoolCalendar;
using ParentApp.Core.PageModels.Tabs.MyChild.SchoolCalendar;
using ParentApp.Pages.Tabs.MyChild.Options;
using ParentApp.Core.PageModels.Tabs.MyChild.Options;
using ParentApp.Pages.Tabs.Modules.Dinner;
using ParentApp.Core.PageModels.Tabs.Modules.Dinner;
using ParentApp.Pages.Tabs.Modules.WraparoundCare;
using ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare;
using ParentApp.Pages.Tabs.Modules.OutstandingPayments;
using ParentApp.Core.PageModels.Tabs.Modules.OutstandingPayments;
using ParentApp.Pages.Tabs.Modules.ParentsEvening;
using ParentApp.Core.PageModels.Tabs.Modules.ParentsEvening;
using ParentApp.Pages.Tabs.Modules.ImportantDocuments;
using ParentApp.Core.PageModels.Tabs.Modules.ImportantDocuments;
using ParentApp.Pages.Tabs.Modules.ClubsTrips;
using ParentApp.Core.PageModels.Tabs.Modules.ClubsTrips;
using ParentApp.Pages.Tabs.Modules.DataForms;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;
using ParentApp.Core.PageModels.Tabs.Store;
using ParentApp.Pages.Tabs.Store;
using ParentApp.Pages.Tabs.Announcements;
using ParentApp.Core.PageModels.Tabs.Announcements;
using ParentApp.Pages.Tabs.Messages;
using ParentApp.Core.PageModels.Tabs.Messages;
using ParentApp.Pages.Settings;
using ParentApp.Core.PageModels.Settings;
using ParentApp.Core.PageModels.Settings.ContactSchool;
using ParentApp.Pages.Settings.Financial;
using ParentApp.Core.PageModels.Settings.Financial;
using ParentApp.Pages.Settings.Preferences;
using ParentApp.Core.PageModels.Settings.Preferences;
using ParentApp.AppServices;
using ParentApp.Core.Contracts.AppServices;
using ParentApp.Views.Account;
using ParentApp.Views.Attendance;
using ParentApp.Views.DataForms;
using ParentApp.Views.Dinner;
using ParentApp.Views.ParentsEvening;
using ParentApp.Core.ViewModels.Store;
using ParentApp.Core.ViewModels.Attendance;
using ParentApp.Core.ViewModels.Dinner;
using ParentApp.Core.ViewModels.ParentsEvening;
using ParentApp.Views.Store;
using AppFramework.Extensions;
using ParentApp.Core.Extensions;
using AppFramework.Core.Extensions;
using AppFramework.Core.Logging;
using AppFramework.Core.Contracts.AppServices;
using AppFramework.Core.Contracts.Persistence;
using Serilog;
using ParentApp.Core.Logging;

namespace ParentApp.Core;
/// <summary>
/// Static holder for the startup code. The private extension methods exist only to be chained by
/// CreateMauiApp.
/// </summary>
public static class MauiProgram
{
    /// <summary>
    /// Returns the built app, and the order of steps matters. Settings are loaded in the chain
    /// before the bind below reads builder.Configuration. The provider must be published before
    /// InitCacheStore and InitLogger run, because both read it through the static rather than
    /// through app.Services.
    /// </summary>
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();

        // ConfigureAppSettings sits at the head of the chain, so the configuration already holds
        // the embedded settings when the options callback below binds from it.
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .ConfigureAppSettings()
            .UseWelnelorAppFramework()
            .UseParentAppServices()
            .ConfigureEssentials(essentials =>
            {
                // Turns on MAUI Essentials version tracking, which records the app's current and
                // previous versions on launch.
                essentials.UseVersionTracking();
            });

        // The callback copies the "AppFrameworkOptions" section onto whatever options object it is
        // handed. InitLogger later binds the same section into a separate instance of its own.
        builder.Services.UseParentAppCoreServices(options =>
        {
            builder.Configuration.Bind("AppFrameworkOptions", options);
        });

        // Registers the Microsoft.Extensions.Localization services so IStringLocalizer can be
        // injected.
        builder.Services.AddLocalization();

        // App Center starts here, before Build, so its crash hook exists from the start of the
        // process. The hook only reads Log.Logger at the moment a report goes out, by which time
        // InitLogger has normally replaced it.
        builder.UseAppCenter();

        // No services can be added after this point; every registration above must already be in
        // place.
        var app = builder.Build();

        // The static must be set before InitCacheStore and InitLogger, since both call
        // GetRequiredService on it and would fail on a null provider.
        WelnelorServiceProvider.ServiceProvider = app.Services;

        // Both init steps depend only on the published provider and run once per CreateMauiApp
        // call.
        InitCacheStore();
        InitLogger();

        return app;
    }

    /// <summary>
    /// Resolves the cache object store and starts it under the name "ParentApp". GetRequiredService
    /// throws if no ICacheObjectStore was registered, so startup fails instead of continuing
    /// without a cache.
    /// </summary>
    static void InitCacheStore()
    {
        var store = WelnelorServiceProvider.ServiceProvider.GetRequiredService<ICacheObjectStore>();
        store.Start("ParentApp");
    }

    /// <summary>
    /// Builds the global Serilog logger from configuration. It is public and assigns Log.Logger
    /// each time it runs, so calling it again rebuilds every sink from the configuration current at
    /// that moment.
    /// </summary>
    public static void InitLogger()
    {
        var configuration = WelnelorServiceProvider.ServiceProvider.GetRequiredService<IConfiguration>();

        // A fresh instance bound here is separate from the one configured through
        // UseParentAppCoreServices. Changes to that one do not reach the logger.
        var options = new AppFrameworkOptions();
        configuration.Bind("AppFrameworkOptions", options);

        // The minimum level is Verbose, so every event passes the root; a sink may filter further,
        // as the Application Insights one does. The Destructure rules apply only when an object of
        // these four types is logged with destructuring. They then capture just the listed
        // properties in place of the whole object, so other members never reach the sinks. Every
        // event also carries an Application property taken from the configured name, plus whatever
        // AccountEnricher adds.
        var logConfiguration = new LoggerConfiguration()
            .MinimumLevel.Verbose()
                .Enrich.With(new AccountEnricher())
                .Destructure.ByTransforming<ParentApp.Core.Models.WebServices.QUALEDOR.QUALEDORUserDTO>(r => new
                {
                    r.UserID,
                    r.SchoolId,
                    r.FullName,
                    r.Students
                })
                 .Destructure.ByTransforming<ParentApp.Core.Models.WebServices.QUALEDOR.QUALEDORStudentDTO>(r => new
                 {
                     r.StudentId,
                     r.SchoolID
                 })
                 .Destructure.ByTransforming<ParentApp.Core.Models.Environment.QUALEDORAccount>(r => new
                 {
                     r.UserType,
                     r.AccountProfile
                 })
                 .Destructure.ByTransforming<ParentApp.Core.Models.Environment.SignInContext>(r => new
                 {
                     r.IsProfileSelectionRequired,
                     r.AvailableContacts,
                     r.SelectedUser
                 })
                .Enrich.WithProperty("Application", options.LoggingOptions.ApplicationName);

        // The Event Hub sink is added only when its options exist and UseEventHub is true. No
        // level limit is passed, so it receives events from Verbose upward.
        if (options.LoggingOptions.EventHubOptions is not null && options.LoggingOptions.EventHubOptions.UseEventHub)
        {
            logConfiguration = logConfiguration.WriteTo.EventHub(
                options.LoggingOptions.EventHubOptions.ConnectionString,
                options.LoggingOptions.EventHubOptions.EventHubName);
        }

        // The Application Insights sink likewise needs both the options object present and its
        // UseApplicationInsights flag set; either missing skips the sink.
        if (options.LoggingOptions.ApplicationInsightsOptions is not null && options.LoggingOptions.ApplicationInsightsOptions!.UseApplicationInsights)
        {
            // A new TelemetryConfiguration is created here rather than shared. Its
            // ConnectionString is filled from the InstrumentationKey setting, so that setting must
            // hold a value the connection string accepts.
            var telemetryConfiguration = new Microsoft.ApplicationInsights.Extensibility.TelemetryConfiguration();
            telemetryConfiguration.ConnectionString = options.LoggingOptions.ApplicationInsightsOptions!.InstrumentationKey;

            // Events go out as trace telemetry, and only at Information or above. Verbose and
            // Debug events reach the Event Hub sink, if enabled, but never this one.
            logConfiguration = logConfiguration.WriteTo.ApplicationInsights(
               telemetryConfiguration,
               Serilog.TelemetryConverter.Traces,
               Serilog.Events.LogEventLevel.Information);
        }

        // Assigning Log.Logger makes this the logger behind every static Log call, including the
        // App Center crash hook.
        Log.Logger = logConfiguration
                .CreateLogger();
    }

    /// <summary>
    /// Calls the library overload taking an assembly and a resource name; the parameter lists
    /// differ, so this is not recursive. The settings file must be embedded in this assembly under
    /// the manifest name "ParentApp.appsettings.json", since GetExecutingAssembly returns the
    /// assembly holding this code.
    /// </summary>
    static MauiAppBuilder ConfigureAppSettings(this MauiAppBuilder builder)
    {
        builder.ConfigureAppSettings(Assembly.GetExecutingAssembly(), "ParentApp.appsettings.json");
        return builder;
    }

    /// <summary>
    /// Routes App Center crash reports into Serilog, then starts App Center with the Analytics and
    /// Crashes services.
    /// </summary>
    static MauiAppBuilder UseAppCenter(this MauiAppBuilder builder)
    {
        // Subscribed before Start so the handler is already attached when App Center begins
        // sending stored crash reports.
        Crashes.SendingErrorReport += (sender, e) =>
        {
            // App Center crash report processing.
            try
            {
                // Each report field becomes a log property. Passing false stores it without
                // destructuring, so complex values such as the Android and Apple details are kept
                // as scalar values, not broken into members. The empty catch swallows any
                // exception thrown while logging, so a logging failure cannot escape the App
                // Center callback.
                Log.Logger
                    .ForContext("StackTrace", e.Report.StackTrace, false)
                    .ForContext("AppStartTime", e.Report.AppStartTime, false)
                    .ForContext("AppErrorTime", e.Report.AppErrorTime, false)
                    .ForContext("AndroidDetails", e.Report.AndroidDetails, false)
                    .ForContext("AppleDetails", e.Report.AppleDetails, false)
                    .Error("App crashed");
            }
            catch (Exception)
            { }
        };

        AppCenter.SetCountryCode("en");
        // The key string holds one entry per platform, each ending with a semicolon. The two types
        // passed enable the Analytics and Crashes services.
        AppCenter.Start("ios=<ios-app-secret>;" + "android=<android-app-secret>;",
                        typeof(Analytics),
                        typeof(Crashes));
        return builder;
    }

    /// <summary>
    /// Registers pages and bottom sheets first, then the shell, the page service and app-level
    /// services, returning the builder so it fits the chain in CreateMauiApp.
    /// </summary>
    static MauiAppBuilder UseParentAppServices(this MauiAppBuilder builder)
    {
        builder.RegisterPagesModels()
               .RegisterBottomSheets();

        // The shell and its model are transient, so each resolve creates a new instance with no
        // state carried over.
        builder.Services.AddTransient<AppShell>();
        builder.Services.AddTransient<AppShellModel>();

        // For registering concrete type for resolving views for platform 
        builder.Services.AddSingleton<PageService>();

        // For dependecy injection 
        builder.Services.AddSingleton<IPageServiceBase>(x => x.GetRequiredService<PageService>());
        // Both interfaces resolve through the concrete PageService singleton, so all three lookups
        // share one instance. Registering each interface with its own implementation type would
        // instead create separate singletons.
        builder.Services.AddSingleton<IPageService>(x => x.GetRequiredService<PageService>());

        // App services
        builder.Services.AddSingleton<IRemoteNotificationService, RemoteNotificationService>();
        // Both app services are singletons, so one instance of each lives for the life of the
        // container.
        builder.Services.AddSingleton<IDeviceService, DeviceService>();

        // Views
        builder.Services.AddTransient<SwitchStudentView>();
        // SwitchStudentView and AddBasketViewModel are also named in RegisterBottomSheets; these
        // plain registrations make them resolvable directly by type as well.
        builder.Services.AddTransient<AddBasketViewModel>();

        // Transient view models for the dinner-money, daily-attendance and card-address views;
        // each resolve gets a fresh instance with no shared state.
        builder.Services.AddTransient<AddDinnerMoneyViewModel>();
        builder.Services.AddTransient<DailyAttendanceViewModel>();
        builder.Services.AddTransient<CardAdressesViewModel>();
        return builder;
    }

    /// <summary>
    /// Registers bottom sheets in two forms: a view alone under a string name, or a view paired
    /// with its view-model type. Each name passed matches the view's own type name.
    /// </summary>
    private static MauiAppBuilder RegisterBottomSheets(this MauiAppBuilder builder)
    {
        builder.Services
            .AddTransientBottomSheet<RemoveCardView>("RemoveCardView")
            .AddTransientBottomSheet<ConsentView>("ConsentView");

        builder.Services
            .AddTransientBottomSheet<AddBasketView, AddBasketViewModel>();

        builder.Services
            .AddTransientBottomSheet<DailyAttendanceView, DailyAttendanceViewModel>();

        // CalendarDayDetailsViewModel comes from the Attendance view-model namespace, while its
        // view lives under Views.SchoolCalendar.
        builder.Services
            .AddTransientBottomSheet<Views.SchoolCalendar.CalendarDayColorsView>("CalendarDayColorsView")
            .AddTransientBottomSheet<Views.SchoolCalendar.CalendarDayDetailsView, Core.ViewModels.Attendance.CalendarDayDetailsViewModel>();

        // The payment-methods sheet is registered by name only, with no view-model type paired to
        // it.
        builder.Services
            .AddTransientBottomSheet<PaymentMethodsView>("PaymentMethodsView");

        builder.Services
            .AddTransientBottomSheet<FoodDetailsView, FoodDetailsViewModel>();

        builder.Services
            .AddTransientBottomSheet<SwitchStudentView>("SwitchStudentView");

        builder.Services
            .AddTransientBottomSheet<SwitchStudentProfileView>("SwitchStudentProfileView");

        // BookingOptionsView is paired with BookingOptionsViewModel, so both types are given to
        // the registration together.
        builder.Services
            .AddTransientBottomSheet<BookingOptionsView, BookingOptionsViewModel>();

        return builder;
    }

    /// <summary>
    /// Registers every page with its page model. Pages given a BRANELORNavigationRoute constant go
    /// through AddTransientWithShellRoute. SplashPage and the root pages of the MyChild, Store,
    /// Announcements and Messages sections are plain transients with no route passed here, so they
    /// are resolved by type.
    /// </summary>
    static MauiAppBuilder RegisterPagesModels(this MauiAppBuilder builder)
    {
        // The splash page and its model are resolved by type only.
        builder.Services.AddTransient<SplashPage>();
        builder.Services.AddTransient<SplashPageModel>();

        // Sign-in flow: login, profile selection and PIN entry, each tied to its own route
        // constant.
        builder.Services.AddTransientWithShellRoute<LoginPage, LoginPageModel>(BRANELORNavigationRoute.Login);
        builder.Services.AddTransientWithShellRoute<SelectProfilePage, SelectProfilePageModel>(BRANELORNavigationRoute.SelectProfile);
        builder.Services.AddTransientWithShellRoute<EnterPinPage, EnterPinPageModel>(BRANELORNavigationRoute.EnterPin);

        // MyChild
        builder.Services.AddTransient<MyChildPage>();
        // Root page of the MyChild section, registered without a route, unlike the detail pages
        // below it.
        builder.Services.AddTransient<MyChildPageModel>();

        builder.Services.AddTransientWithShellRoute<AttendancePage, AttendancePageModel>(BRANELORNavigationRoute.Attendance);
        builder.Services.AddTransientWithShellRoute<TimetablePage, TimetablePageModel>(BRANELORNavigationRoute.Timetable);

        builder.Services.AddTransientWithShellRoute<BehaviourPage, BehaviourPageModel>(BRANELORNavigationRoute.Behaviour);
        // Written with its full namespace, which picks out exactly this BehaviourDetailsPage
        // whatever the imported namespaces contain.
        builder.Services.AddTransientWithShellRoute<ParentApp.Pages.Tabs.MyChild.Behaviour.BehaviourDetailsPage, BehaviourDetailsPageModel>(BRANELORNavigationRoute.BehaviourDetails);

        builder.Services.AddTransientWithShellRoute<ExamsPage, ExamsPageModel>(BRANELORNavigationRoute.Exams);
        builder.Services.AddTransientWithShellRoute<ExamResultPage, ExamResultPageModel>(BRANELORNavigationRoute.ExamResult);

        builder.Services.AddTransientWithShellRoute<DetentionsPage, DetentionsPageModel>(BRANELORNavigationRoute.Detentions);
        builder.Services.AddTransientWithShellRoute<DetentionDetailsPage, DetentionDetailsPageModel>(BRANELORNavigationRoute.DetentionDetails);

        // Homework has three list pages, the plain, office and behaviour variants, each with its
        // own route and, for the first two, a details page.
        builder.Services.AddTransientWithShellRoute<HomeworksPage, HomeworksPageModel>(BRANELORNavigationRoute.Homeworks);
        builder.Services.AddTransientWithShellRoute<HomeworkDetailsPage, HomeworkDetailsPageModel>(BRANELORNavigationRoute.HomeworkDetails);

        builder.Services.AddTransientWithShellRoute<OfficeHomeworksPage, OfficeHomeworksPageModel>(BRANELORNavigationRoute.OfficeHomeworks);
        builder.Services.AddTransientWithShellRoute<OfficeHomeworkDetailsPage, OfficeHomeworkDetailsPageModel>(BRANELORNavigationRoute.OfficeHomeworkDetails);

        builder.Services.AddTransientWithShellRoute<BehaviourHomeworksPage, BehaviourHomeworksPageModel>(BRANELORNavigationRoute.BehaviourHomeworks);

        builder.Services.AddTransientWithShellRoute<OnReportsPage, OnReportsPageModel>(BRANELORNavigationRoute.OnReports);
        builder.Services.AddTransientWithShellRoute<OnReportDetailsPage, OnReportDetailsPageModel>(BRANELORNavigationRoute.OnReportDetails);

        builder.Services.AddTransientWithShellRoute<ParentalConsentsPage, ParentalConsentsPageModel>(BRANELORNavigationRoute.ParentalConsents);

        builder.Services.AddTransientWithShellRoute<ReportsPage, ReportsPageModel>(BRANELORNavigationRoute.Reports);
        builder.Services.AddTransientWithShellRoute<SchoolCalendarPage, SchoolCalendarPageModel>(BRANELORNavigationRoute.SchoolCalendar);

        builder.Services.AddTransientWithShellRoute<OptionsPage, OptionsPageModel>(BRANELORNavigationRoute.Options);
        // OptionsFormPage is bound to the OptionDetails route constant.
        builder.Services.AddTransientWithShellRoute<OptionsFormPage, OptionsFormPageModel>(BRANELORNavigationRoute.OptionDetails);

        builder.Services.AddTransientWithShellRoute<ClubsTripsPage, ClubsTripsPageModel>(BRANELORNavigationRoute.ClubsTrips);
        builder.Services.AddTransientWithShellRoute<ClubTripDetailsPage, ClubTripDetailsPageModel>(BRANELORNavigationRoute.ClubTripDetails);

        //MyBRANELOR
        builder.Services.AddTransientWithShellRoute<DinnerPage, DinnerPageModel>(BRANELORNavigationRoute.Dinner);
        builder.Services.AddTransientWithShellRoute<DinnerMenuPage, DinnerMenuPageModel>(BRANELORNavigationRoute.DinnerMenu);
        builder.Services.AddTransientWithShellRoute<AddDinnerMoneyPage, AddDinnerMoneyPageModel>(BRANELORNavigationRoute.AddDinnerMoney);

        builder.Services.AddTransientWithShellRoute<ImportantDocumentsPage, ImportantDocumentsPageModel>(BRANELORNavigationRoute.ImportantDocuments);
        builder.Services.AddTransientWithShellRoute<OutstandingPaymentsPage, OutstandingPaymentsPageModel>(BRANELORNavigationRoute.OutstandingPayments);
        builder.Services.AddTransientWithShellRoute<OutstandingOrderPage, OutstandingOrderPageModel>(BRANELORNavigationRoute.OutstandingOrder);
        // InstallmentDetailsPage uses the route constant spelled InstalmentDetails.
        builder.Services.AddTransientWithShellRoute<InstallmentDetailsPage, InstallmentDetailsPageModel>(BRANELORNavigationRoute.InstalmentDetails);

        builder.Services.AddTransientWithShellRoute<ParentsEveningsPage, ParentsEveningsPageModel>(BRANELORNavigationRoute.ParentsEvenings);
        builder.Services.AddTransientWithShellRoute<ParentsEveningBookingsPage, ParentsEveningBookingsPageModel>(BRANELORNavigationRoute.ParentsEveningBookings);

        builder.Services.AddTransientWithShellRoute<WraparoundCarePage, WraparoundCarePageModel>(BRANELORNavigationRoute.WraparoundCare);
        builder.Services.AddTransientWithShellRoute<WraparoundCareDetailsPage, WraparoundCareDetailsPageModel>(BRANELORNavigationRoute.WraparoundCareDetails);
        // AddBalancePage is registered among the wraparound care pages.
        builder.Services.AddTransientWithShellRoute<AddBalancePage, AddBalancePageModel>(BRANELORNavigationRoute.AddBalance);

        builder.Services.AddTransientWithShellRoute<AddAddressPage, AddAddressPageModel>(BRANELORNavigationRoute.AddAddress);
        builder.Services.AddTransientWithShellRoute<AddEmailPage, AddEmailPageModel>(BRANELORNavigationRoute.AddEmail);
        builder.Services.AddTransientWithShellRoute<AdditionalContactsPage, AdditionalContactsPageModel>(BRANELORNavigationRoute.AdditionalContacts);
        builder.Services.AddTransientWithShellRoute<AddPhoneNumberPage, AddPhoneNumberPageModel>(BRANELORNavigationRoute.AddPhoneNumber);
        builder.Services.AddTransientWithShellRoute<AddPreviousSchoolPage, AddPreviousSchoolPageModel>(BRANELORNavigationRoute.AddPreviousSchool);
        builder.Services.AddTransientWithShellRoute<AddLanguagePage, AddLanguagePageModel>(BRANELORNavigationRoute.AddLanguage);
        builder.Services.AddTransientWithShellRoute<AddressesPage, AddressesPageModel>(BRANELORNavigationRoute.Addresses);
        builder.Services.AddTransientWithShellRoute<ContactDataFormPage, ContactDataFormPageModel>(BRANELORNavigationRoute.ContactDataForm);
        builder.Services.AddTransientWithShellRoute<ContactInformationPage, ContactInformationPageModel>(BRANELORNavigationRoute.ContactInformation);
        // DataFormsPage is bound to the DataCollection route constant rather than one named after
        // the page.
        builder.Services.AddTransientWithShellRoute<DataFormsPage, DataFormsPageModel>(BRANELORNavigationRoute.DataCollection);
        builder.Services.AddTransientWithShellRoute<MailsPage, MailsPageModel>(BRANELORNavigationRoute.Mails);
        builder.Services.AddTransientWithShellRoute<OtherDetailsPage, OtherDetailsPageModel>(BRANELORNavigationRoute.OtherDetails);
        builder.Services.AddTransientWithShellRoute<PhonesPage, PhonesPageModel>(BRANELORNavigationRoute.Phones);
        builder.Services.AddTransientWithShellRoute<PreviousSchoolsPage, PreviousSchoolsPageModel>(BRANELORNavigationRoute.PreviousSchools);
        builder.Services.AddTransientWithShellRoute<LanguagesPage, LanguagesPageModel>(BRANELORNavigationRoute.Languages);
        builder.Services.AddTransientWithShellRoute<StudentDataFormPage, StudentDataFormPageModel>(BRANELORNavigationRoute.StudentDataForm);
        builder.Services.AddTransientWithShellRoute<StudentMedicalDetailsPage, StudentMedicalDetailsPageModel>(BRANELORNavigationRoute.StudentMedicalDetails);
        builder.Services.AddTransientWithShellRoute<SENPage, SENPageModel>(BRANELORNavigationRoute.SEN);

        // Store
        builder.Services.AddTransient<StorePage>();
        // Root page of the Store section, registered without a route.
        builder.Services.AddTransient<StorePageModel>();

        // Store flow pages from product details through basket, checkout, card address, card
        // security and order confirmation, each with its own route.
        builder.Services.AddTransientWithShellRoute<ProductDetailsPage, ProductDetailsPageModel>(BRANELORNavigationRoute.ProductDetails);
        builder.Services.AddTransientWithShellRoute<ShoppingBasketPage, ShoppingBasketPageModel>(BRANELORNavigationRoute.ShoppingBasket);
        builder.Services.AddTransientWithShellRoute<CheckoutPage, CheckoutPageModel>(BRANELORNavigationRoute.Checkout);
        builder.Services.AddTransientWithShellRoute<CardAddressPage, CardAddressPageModel>(BRANELORNavigationRoute.CardAddress);
        builder.Services.AddTransientWithShellRoute<CardSecurityPage, CardSecurityPageModel>(BRANELORNavigationRoute.CardSecurity);
        builder.Services.AddTransientWithShellRoute<OrderConfirmationPage, OrderConfirmationPageModel>(BRANELORNavigationRoute.OrderConfirmation);
        // Announcements
        builder.Services.AddTransient<AnnouncementsPage>();
        // Root page of the Announcements section, registered without a route; its details page
        // follows with one.
        builder.Services.AddTransient<AnnouncementsPageModel>();

        builder.Services.AddTransientWithShellRoute<AnnouncementDetailsPage, AnnouncementDetailsPageModel>(BRANELORNavigationRoute.AnnouncementDetails);

        // Messages
        builder.Services.AddTransient<MessagesPage>();
        // Root page of the Messages section, registered without a route; the messaging and
        // recipient pages below get routes.
        builder.Services.AddTransient<MessagesPageModel>();

        builder.Services.AddTransientWithShellRoute<MessagingPage, MessagingPageModel>(BRANELORNavigationRoute.Messaging);
        builder.Services.AddTransientWithShellRoute<RecipientPage, RecipientPageModel>(BRANELORNavigationRoute.Recipient);

        // Settings
        builder.Services.AddTransientWithShellRoute<SettingsHomePage, SettingsHomePageModel>(BRANELORNavigationRoute.SettingsHome);
        // Settings pages, unlike the section roots above, all get routes, including the settings
        // home page itself.
        builder.Services.AddTransientWithShellRoute<AccountsPage, AccountsPageModel>(BRANELORNavigationRoute.Accounts);
        builder.Services.AddTransientWithShellRoute<ChangePasswordPage, ChangePasswordPageModel>(BRANELORNavigationRoute.ChangePassword);
        builder.Services.AddTransientWithShellRoute<ChangePinPage, ChangePinPageModel>(BRANELORNavigationRoute.ChangePin);
        builder.Services.AddTransientWithShellRoute<ContactSchoolPage, ContactSchoolPageModel>(BRANELORNavigationRoute.ContactSchool);
        builder.Services.AddTransientWithShellRoute<OrderDetailsPage, OrderDetailsPageModel>(BRANELORNavigationRoute.OrderDetails);
        builder.Services.AddTransientWithShellRoute<OrdersPage, OrdersPageModel>(BRANELORNavigationRoute.Orders);
        builder.Services.AddTransientWithShellRoute<TermsConditionsPage, TermsConditionsPageModel>(BRANELORNavigationRoute.TermsConditions);

        builder.Services.AddTransientWithShellRoute<CommunicationLanguagePage, CommunicationLanguagePageModel>(BRANELORNavigationRoute.CommunicationLanguage);

        // Financial settings pages: balance transfer orders, saved cards, payment methods and the
        // PayPoint account and orders.
        builder.Services.AddTransientWithShellRoute<BalanceTransferOrdersPage, BalanceTransferOrdersPageModel>(BRANELORNavigationRoute.BalanceTransferOrders);
        builder.Services.AddTransientWithShellRoute<MyCardsPage, MyCardsPageModel>(BRANELORNavigationRoute.MyCards);
        builder.Services.AddTransientWithShellRoute<PaymentMethodsPage, PaymentMethodsPageModel>(BRANELORNavigationRoute.PaymentMethods);
        builder.Services.AddTransientWithShellRoute<PayPointAccountPage, PayPointAccountPageModel>(BRANELORNavigationRoute.PayPointAccount);
        builder.Services.AddTransientWithShellRoute<PayPointOrdersPage, PayPointOrdersPageModel>(BRANELORNavigationRoute.PayPointOrders);

        // The last registration in the method; the builder is returned so the call can sit in the
        // chain inside UseParentAppServices.
        builder.Services.AddTransientWithShellRoute<PrivacySecurityPage, PrivacySecurityPageModel>(BRANELORNavigationRoute.PrivacySecurity);
        return builder;
    }
}
