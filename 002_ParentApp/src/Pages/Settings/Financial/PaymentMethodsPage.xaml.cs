/*
 * Sets the injected PaymentMethodsPageModel as BindingContext, so ContentPageBase initializes it
 * on appearing and stops it on leaving.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Settings.Financial;

namespace ParentApp.Pages.Settings.Financial;

public partial class PaymentMethodsPage : ContentPageBase
{
    public PaymentMethodsPage(PaymentMethodsPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
