/*
 * Page code-behind that loads its XAML and takes all binding data from the supplied page model.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Settings.Preferences;

namespace ParentApp.Pages.Settings.Preferences;

public partial class PrivacySecurityPage : ContentPageBase
{
    public PrivacySecurityPage(PrivacySecurityPageModel pageModel)
    {
        InitializeComponent();

        BindingContext = pageModel;
    }
}
