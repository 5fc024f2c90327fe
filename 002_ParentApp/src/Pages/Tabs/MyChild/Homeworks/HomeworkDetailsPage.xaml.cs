/*
 * Sets the injected HomeworkDetailsPageModel as BindingContext after the XAML loads, so
 * ContentPageBase runs its initialize and stop steps.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.Homeworks;

namespace ParentApp.Pages.Tabs.MyChild.Homeworks;

public partial class HomeworkDetailsPage : ContentPageBase
{
    public HomeworkDetailsPage(HomeworkDetailsPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
