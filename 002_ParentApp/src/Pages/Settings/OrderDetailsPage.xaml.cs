/*
 * Loads the page's XAML layout, then sets the page model passed to the constructor as its binding
 * context.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Settings;

namespace ParentApp.Pages.Settings;

public partial class OrderDetailsPage : ContentPageBase
{
    public OrderDetailsPage(OrderDetailsPageModel pageModel)
    {
        InitializeComponent();
        BindingContext = pageModel;
    }
}
