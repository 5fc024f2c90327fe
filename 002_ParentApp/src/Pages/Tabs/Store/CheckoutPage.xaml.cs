/*
 * Builds the XAML checkout view, then binds it to the injected page model.
 */
using ParentApp.Core.PageModels.Tabs.Store;

namespace ParentApp.Pages.Tabs.Store;

public partial class CheckoutPage : AppFramework.Pages.Base.ContentPageBase
{
	public CheckoutPage(CheckoutPageModel pageModel)
	{
		InitializeComponent();
        BindingContext = pageModel;
	}
}
