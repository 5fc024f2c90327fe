/*
 * Sets the injected DetentionsPageModel as BindingContext, so ContentPageBase initializes it on
 * appearing and stops it on leaving.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.Detentions;

namespace ParentApp.Pages.Tabs.MyChild.Detentions;

public partial class DetentionsPage : ContentPageBase
{
    public DetentionsPage(DetentionsPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
