/*
 * Sets the injected InstallmentDetailsPageModel as BindingContext after the XAML loads, so
 * ContentPageBase runs the model's initialize and stop steps.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.OutstandingPayments;

namespace ParentApp.Pages.Tabs.Modules.OutstandingPayments;

public partial class InstallmentDetailsPage : ContentPageBase
{
    public InstallmentDetailsPage(InstallmentDetailsPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
