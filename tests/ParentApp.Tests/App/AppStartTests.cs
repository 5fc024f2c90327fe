/*
 * Checks that the app started by TestPhone shows the shell in its window, and that every route
 * registered with MAUI's Routing builds a ContentPageBase. For each page it also checks the
 * binding: when the page's widest constructor takes a parameter whose type name ends in
 * "PageModel", the page's BindingContext must be an instance of that type. Signing in comes first,
 * because page models read the school configuration that sign-in loads.
 */
using System.Reflection;
using AppFramework.Pages.Base;
using ParentApp.Core;
using ParentApp.Core.Contracts.Environment;

namespace ParentApp.Tests.App;

[Collection(Framework.FrameworkTestApp.Collection)]
public class AppStartTests
{
    [Fact]
    public void CreateMauiApp_builds_the_app_and_its_window_shows_the_shell()
    {
        Assert.IsType<AppShell>(TestPhone.Phone.Window.Page);
    }

    [Fact]
    public async Task Every_routed_page_resolves_with_its_page_model()
    {
        var phone = TestPhone.Phone;
        var services = phone.MauiApp.Services;
        // Page models read the school's configuration, which signing in loads.
        var environment = services.GetRequiredService<IAppEnvironment>();
        var signIn = await environment.StartSignInAsync("jane.hughes@example.org", "Bluebell-42");
        signIn.SetSelectedUser(signIn.AvailableContacts.First());
        await environment.CompleteSignInAsync(signIn);

        // Routing.GetRouteKeys is non-public, so reflection reaches it; the NotEmpty check keeps
        // the loop from passing with nothing to check.
        var routes = (IEnumerable<string>)typeof(Routing).GetMethod("GetRouteKeys", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, null)!;
        Assert.NotEmpty(routes);

        foreach (var route in routes)
        {
            // Each page is created on the phone's dispatcher with the app's services, which is how
            // the pages get their constructor arguments.
            var page = Assert.IsAssignableFrom<ContentPageBase>(phone.Dispatcher.Invoke(() => Routing.GetOrCreateContent(route, services)));

            // A page whose constructor (the one the container calls) takes its page model binds to it.
            var pageModelType = page.GetType().GetConstructors().MaxBy(c => c.GetParameters().Length)!.GetParameters()
                .Select(p => p.ParameterType).SingleOrDefault(t => t.Name.EndsWith("PageModel"));
            if (pageModelType != null)
            {
                Assert.IsType(pageModelType, page.BindingContext);
            }
        }
    }
}
