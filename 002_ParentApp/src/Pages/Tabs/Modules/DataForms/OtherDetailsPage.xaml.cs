/*
 * Page that loads its XAML layout and binds it to the injected page model.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class OtherDetailsPage : ContentPageBase
{
	public OtherDetailsPage(OtherDetailsPageModel pageModel)
	{
		InitializeComponent();
		// The page's XAML bindings resolve against this page model's properties.
		BindingContext = pageModel;
	}
}
