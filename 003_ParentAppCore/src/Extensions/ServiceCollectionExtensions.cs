/*
 * Registers the parent app's services on top of the shared framework's, in one extension call that
 * returns the same collection for chaining. Framework services are added first, then this app's
 * environment types, managers, stores and data services. Environment types that must answer to
 * both a framework interface and an app interface are added once as a concrete singleton. Each
 * interface is then exposed through a factory that resolves that concrete type, so every interface
 * shares one instance. The rest map an interface straight to an implementation, most of them
 * transient, with a new instance on each resolution.
 */
using System;
using AppFramework.Core.Extensions;
using ParentApp.Core.Contracts.DataServices.Administration.School;
using ParentApp.Core.Contracts.Environment;
using ParentApp.Core.Contracts.Managers;
using ParentApp.Core.Contracts.Store;
using ParentApp.Core.Managers;
using ParentApp.Core.Managers.MyChild;
using ParentApp.Core.Store;
using Microsoft.Extensions.DependencyInjection;
using ParentApp.Core.DataServices.Administration.School;
using ParentApp.Core.DataServices.Administration.Students;
using ParentApp.Core.Contracts.DataServices.Administration.Students;
using ParentApp.Core.DataServices.Attendance;
using ParentApp.Core.Contracts.DataServices.Attendance;
using ParentApp.Core.DataServices.Behaviour;
using ParentApp.Core.Contracts.DataServices.Behaviour;
using ParentApp.Core.DataServices.Curriculum;
using ParentApp.Core.Contracts.DataServices.Curriculum;
using ParentApp.Core.DataServices.Dinner;
using ParentApp.Core.Contracts.DataServices.Dinner;
using ParentApp.Core.DataServices.Environment;
using ParentApp.Core.Contracts.DataServices.Environment;
using ParentApp.Core.DataServices.Framework;
using ParentApp.Core.Contracts.DataServices.Framework;
using ParentApp.Core.DataServices.QUALEDOR;
using ParentApp.Core.Contracts.DataServices.QUALEDOR;
using ParentApp.Core.DataServices.Exams;
using ParentApp.Core.Contracts.DataServices.Exams;
using ParentApp.Core.DataServices.Detentions;
using ParentApp.Core.Contracts.DataServices.Detentions;
using ParentApp.Core.DataServices.Diary;
using ParentApp.Core.Contracts.DataServices.Diary;
using ParentApp.Core.Contracts.Managers.MyChild;
using ParentApp.Core.Environment;

namespace ParentApp.Core.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection UseParentAppCoreServices(this IServiceCollection serviceCollection, Action<AppFrameworkOptions> configureOptions = null)
        {
            // Runs first, so if the framework already registered one of the interfaces below, the
            // later registration here is the one a single GetService call returns from Microsoft's
            // container. configureOptions may be null and is passed on as is.
            serviceCollection.UseAppFrameworkCoreServices(configureOptions);

            // The concrete type is the real singleton. The interface lines resolve it through the
            // provider rather than naming the type again, since two AddSingleton<IInterface,
            // AccessTokenProvider> calls would build two separate providers, each with its own
            // state.
            serviceCollection.AddSingleton<AccessTokenProvider>();
            // Framework code asking for the base interface receives this app's provider, so its
            // overrides handle those token requests.
            serviceCollection.AddSingleton<AppFramework.Core.Contracts.Environment.IAccessTokenProviderBase>(x => x.GetRequiredService<AccessTokenProvider>());
            serviceCollection.AddSingleton<Contracts.Environment.IAccessTokenProvider>(x => x.GetRequiredService<AccessTokenProvider>());

            serviceCollection.AddSingleton<AccountStore>();
            // The account store is forwarded the same way: framework code resolving the generic
            // account store for Account gets the AccountStore instance.
            serviceCollection.AddSingleton<AppFramework.Core.Contracts.Environment.IAccountStoreBase<AppFramework.Core.Models.Environment.Account>>(x => x.GetRequiredService<AccountStore>());
            serviceCollection.AddSingleton<Contracts.Environment.IAccountStore>(x => x.GetRequiredService<AccountStore>());

            // Transient: each consumer receives its own context provider instance.
            serviceCollection.AddTransient<IDataServiceContextProvider, DataServiceContextProvider>();

            // Forwarded like the token provider, so both web service context interfaces share one
            // instance.
            serviceCollection.AddSingleton<WebServiceContextProvider>();
            serviceCollection.AddSingleton<AppFramework.Core.Contracts.Environment.IWebServiceContextProviderBase>(x => x.GetRequiredService<WebServiceContextProvider>());
            serviceCollection.AddSingleton<Contracts.Environment.IWebServiceContextProvider>(x => x.GetRequiredService<WebServiceContextProvider>());

            // One AppEnvironment instance backs both environment interfaces.
            serviceCollection.AddSingleton<AppEnvironment>();
            serviceCollection.AddSingleton<AppFramework.Core.Contracts.Environment.IAppEnvironmentBase>(x => x.GetRequiredService<AppEnvironment>());
            serviceCollection.AddSingleton<IAppEnvironment>(x => x.GetRequiredService<AppEnvironment>());

            // One manager instance lasts for the app's lifetime. Any transient dependency it takes
            // is created once for it and kept for as long as it lives.
            serviceCollection.AddSingleton<IClubTripManager, ClubTripManager>();

            serviceCollection.AddTransient<ISchoolConfiguration, SchoolConfiguration>();

            // Transient, so each resolution gets a separate basket; code that shares one basket
            // has to pass the same instance along.
            serviceCollection.AddTransient<IShoppingBasket, ShoppingBasket>();

            serviceCollection.AddTransient<IDataCollectionManager, DataCollectionManager>();

            serviceCollection.AddTransient<ICheckoutManager, CheckoutManager>();

            // Singleton, unlike the managers around it, so every consumer shares one card address
            // store.
            serviceCollection.AddSingleton<ICardAddressStore, CardAddressStore>();

            // All data services are transient, so each consumer gets its own instance.
            serviceCollection.AddTransient<IUserDataService, UserDataService>();
            serviceCollection.AddTransient<ISchoolDataServices, SchoolDataServices>();
            serviceCollection.AddTransient<IPersonDataServices, PersonDataServices>();
            serviceCollection.AddTransient<IUserDataServices, UserDataServices>();
            serviceCollection.AddTransient<IProductsDataServices, ProductsDataServices>();
            serviceCollection.AddTransient<IPaymentsDataServices, PaymentsDataServices>();
            serviceCollection.AddTransient<IOrdersDataServices, OrdersDataServices>();
            serviceCollection.AddTransient<IClubsTripsDataServices, ClubsTripsDataServices>();
            serviceCollection.AddTransient<IDinnerDataServices, DinnerDataServices>();
            serviceCollection.AddTransient<ITimetableDataServices, TimetableDataServices>();
            serviceCollection.AddTransient<IEventRecordsDataServices, EventRecordsDataServices>();
            serviceCollection.AddTransient<IConfigurationDataServices, ConfigurationDataServices>();
            serviceCollection.AddTransient<IStudentDinnerDataServices, StudentDinnerDataServices>();
            serviceCollection.AddTransient<IAttendanceDataServices, AttendanceDataServices>();
            serviceCollection.AddTransient<IStudentDetailsDataServices, StudentDetailsDataServices>();
            serviceCollection.AddTransient<IParentsEveningDataServices, ParentsEveningDataServices>();
            serviceCollection.AddTransient<ICalendarDataServices, CalendarDataServices>();
            serviceCollection.AddTransient<IHomeworkDataServices, HomeworkDataServices>();
            serviceCollection.AddTransient<IQuizDataServices, QuizDataServices>();
            serviceCollection.AddTransient<IAnnouncementDataServices, AnnouncementDataServices>();
            serviceCollection.AddTransient<IImportantDocumentDataServices, ImportantDocumentDataServices>();
            serviceCollection.AddTransient<IPersonDetailsDataServices, PersonDetailsDataServices>();
            serviceCollection.AddTransient<ILookupDataServices, LookupDataServices>();
            serviceCollection.AddTransient<IExamDataServices, ExamDataServices>();
            serviceCollection.AddTransient<IDetentionDataServices, DetentionDataServices>();
            serviceCollection.AddTransient<IParentalConsentsDataServices, ParentalConsentsDataServices>();
            serviceCollection.AddTransient<IExamResultsDataServices, ExamResultsDataServices>();
            serviceCollection.AddTransient<IDeviceDataServices, DeviceDataServices>();
            serviceCollection.AddTransient<IDashboardDataServices, DashboardDataServices>();
            // The parents' evening manager is registered as transient, with the data services,
            // unlike the singleton club and trip manager.
            serviceCollection.AddTransient<IParentsEveningManager, ParentsEveningManager>();

            // Returning the same collection lets the caller chain further registrations.
            return serviceCollection;
        }
    }
}
