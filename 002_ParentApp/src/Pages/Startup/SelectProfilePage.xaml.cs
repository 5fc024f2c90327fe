/*
 * Builds the profile-selection page from its XAML and binds its views to the supplied page model.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Startup;

namespace ParentApp.Pages.Startup;

public partial class SelectProfilePage : ContentPageBase
{
    public SelectProfilePage(SelectProfilePageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
