/*
 * Sets the injected OutstandingOrderPageModel as BindingContext after the XAML loads, so
 * ContentPageBase runs the model's initialize and stop steps.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.OutstandingPayments;

namespace ParentApp.Pages.Tabs.Modules.OutstandingPayments;

public partial class OutstandingOrderPage : ContentPageBase
{
    public OutstandingOrderPage(OutstandingOrderPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
