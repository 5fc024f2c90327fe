/*
 * Builds the page's XAML view and binds it to the page model passed in.
 */
using AppFramework.Pages.Base;

using ParentApp.Core.PageModels.Tabs.Modules.DataForms;


namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class PhonesPage : ContentPageBase
{
	public PhonesPage(PhonesPageModel pageModel)
	{
		InitializeComponent();
        // XAML bindings created by InitializeComponent resolve against this model.
        BindingContext = pageModel;
	}

}
