/*
 * Extends the framework page service with app-specific page actions. Init installs the AppShell
 * resolved from the shared service provider as the main page. The forced-update prompt awaits an
 * alert, then opens the app's store listing. Two settable properties hold quick check-out data and
 * its group type.
 */
namespace ParentApp.AppServices
{
    using AppFramework.AppServices;
    using AppFramework.Core.Extensions;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Maui.Controls;
    using ParentApp.Core;
    using ParentApp.Core.Contracts.AppServices;
    using ParentApp.Core.Models.Environment;
    using ParentApp.Core.Models.WebServices.QUALEDOR.ClubsTrips;
    using System;
    using System.Threading.Tasks;

    public class PageService : PageServiceBase, IPageService
    {
        public ParentApp.Core.Models.Environment.QuickCheckOut QuickCheckOut { get; set; }
        public BRANELORGroupType? QuickCheckOutGroupType { get; set; }

        public override void Init()
        {
            // GetRequiredService throws if AppShell is not registered, so registration must happen
            // before Init runs.
            var service = WelnelorServiceProvider.ServiceProvider.GetRequiredService<AppShell>();
            Application.Current.MainPage = service;
        }

        public async Task PresentForceUpdateAsync()
        {
            await DisplayAlert(string.Empty, "You are not currently using the latest version of the MyChildAtSchool App. Please go to your app store and download the latest version before you can continue.", "OK");
            // The alert is awaited first, so the store page opens only after the alert task
            // completes.
            var uri1 = new Uri("http://play.google.com/store/apps/details?id=com.alvatec.qualedor");
            await OpenWebUriAsync(uri1);
        }
    }
}
