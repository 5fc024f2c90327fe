/*
 * Builds the settings home page from its XAML and binds its views to the page model passed to the
 * constructor.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Settings;
using ParentApp.Views.Settings;
using AppFramework.Controls.Chip;

namespace ParentApp.Pages.Settings;

public partial class SettingsHomePage : ContentPageBase
{
    public SettingsHomePage(SettingsHomePageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
