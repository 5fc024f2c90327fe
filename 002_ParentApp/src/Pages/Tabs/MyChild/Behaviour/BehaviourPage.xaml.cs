/*
 * Sets the injected BehaviourPageModel as BindingContext, so ContentPageBase initializes it on
 * appearing and stops it on leaving.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.Behaviour;

namespace ParentApp.Pages.Tabs.MyChild.Behaviour;

public partial class BehaviourPage : ContentPageBase
{
    public BehaviourPage(BehaviourPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
