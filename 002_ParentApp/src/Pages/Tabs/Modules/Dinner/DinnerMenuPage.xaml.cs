/*
 * Sets the injected DinnerMenuPageModel as BindingContext, so ContentPageBase initializes it on
 * appearing and stops it on leaving.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.Dinner;

namespace ParentApp.Pages.Tabs.Modules.Dinner;

public partial class DinnerMenuPage : ContentPageBase
{
    public DinnerMenuPage(DinnerMenuPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
