/*
 * Builds the page from its XAML markup and makes the given page model the data source for its
 * bindings.
 */
using AppFramework.Pages.Base;
using AppFramework.Views.States;
using Microsoft.Maui.Controls.Internals;
using ParentApp.Core.PageModels.Tabs.MyChild.Homeworks;
using Syncfusion.Maui.ListView;

namespace ParentApp.Pages.Tabs.MyChild.Homeworks;

public partial class BehaviourHomeworksPage : ContentPageBase
{
    public BehaviourHomeworksPage(BehaviourHomeworksPageModel pageModel)
    {
        InitializeComponent();

        // Child elements inherit this context unless they set their own.
        BindingContext = pageModel;
    }
}
