/*
 * Gives the injected ExamsPageModel to ContentPageBase as BindingContext, which then drives the
 * model's start and stop.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.Exams;

namespace ParentApp.Pages.Tabs.MyChild.Exams;

public partial class ExamsPage : ContentPageBase
{
    public ExamsPage(ExamsPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
