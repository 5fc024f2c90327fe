/*
 * Sets the injected PayPointAccountPageModel as BindingContext, so ContentPageBase initializes it
 * on appearing and stops it on leaving.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Settings.Financial;

namespace ParentApp.Pages.Settings.Financial;

public partial class PayPointAccountPage : ContentPageBase
{
    public PayPointAccountPage(PayPointAccountPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
