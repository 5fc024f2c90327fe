#region Using Directives

using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.OnReport;

#endregion

namespace ParentApp.Pages.Tabs.MyChild.OnReport;

/// <summary>
/// Page containing the on report details page.
/// </summary>
public partial class OnReportDetailsPage : ContentPageBase
{
    public OnReportDetailsPage(OnReportDetailsPageModel pageModel)
    {
        InitializeComponent();
        // Set after InitializeComponent, so the bindings created from the XAML resolve against
        // this page model.
        BindingContext = pageModel;
    }
}
