using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Settings;

namespace ParentApp.Pages.Settings;

/// <summary>
/// Indicates the AccountsPage's xaml
/// </summary>
public partial class AccountsPage : ContentPageBase
{
	/// <summary>
	/// Constructor
	/// </summary> 
	public AccountsPage(AccountsPageModel pageModel)
    {
        // Builds the XAML tree first so its bindings resolve against the page model assigned next.
        InitializeComponent();

        // Page model arrives by constructor injection; the compiled bindings expect an
        // AccountsPageModel here.
        BindingContext = pageModel;
    }
}
