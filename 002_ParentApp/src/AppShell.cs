/*
 * Binds the shell to its page model and then registers the page and page-model types for its two
 * tabs with ServiceRegistration.Container. The tabs are found by reflection over private instance
 * fields named Tab_MyChild and Tab_Chat. Each found ShellContent receives a chain of
 * RegisterWithInitilization calls, one per type.
 */
using System.Reflection;
using AppFramework.Pages.Base;
using ParentApp.Core;
using ParentApp.Core.Models;
using ParentApp.Core.PageModels.Tabs.Chat;
using ParentApp.Core.PageModels.Tabs.MyChild;
using ParentApp.Core.PageModels.Tabs.MyChild.Options;
using ParentApp.Pages.Tabs.Chat;
using ParentApp.Pages.Tabs.MyChild;
using ParentApp.Pages.Tabs.MyChild.Options;

namespace ParentApp;

public partial class AppShell
{
    public AppShell(BasePageModel pageModel)
    {
        this.InitializeComponent();
        this.BindingContext = pageModel;
        // Runs after InitializeComponent, which assigns the named XAML fields that Register reads.
        this.Register();
    }

    private void Register()
    {
        var type = this.GetType();
        var fields2 = type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance);

        // A missing field or a value that isn't ShellContent gives null, so that tab's
        // registrations are skipped without error.
        var shellContent = fields2.FirstOrDefault(x => x.Name == "Tab_MyChild")?.GetValue(this) as ShellContent;
        if (shellContent is not null)
        {
            shellContent
                .RegisterWithInitilization<MyChildPage>(ServiceRegistration.Container)
                .RegisterWithInitilization<MyChildPageModel>(ServiceRegistration.Container)

                .RegisterWithInitilization<OptionsPage>(ServiceRegistration.Container)
                .RegisterWithInitilization<OptionsPageModel>(ServiceRegistration.Container)
            ;
        }

        // Reuses the same variable and null check for the chat tab.
        shellContent = fields2.FirstOrDefault(x => x.Name == "Tab_Chat")?.GetValue(this) as ShellContent;
        if (shellContent is not null)
        {
            shellContent
                .RegisterWithInitilization<ConversationPage>(ServiceRegistration.Container)
                .RegisterWithInitilization<ConversationPageModel>(ServiceRegistration.Container)
            ;
        }
    }
}
