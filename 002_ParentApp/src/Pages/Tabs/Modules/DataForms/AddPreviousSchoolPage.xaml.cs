/*
 * Builds the page's XAML layout and binds it to the page model passed into the constructor.
 */
namespace ParentApp.Pages.Tabs.Modules.DataForms;

using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

public partial class AddPreviousSchoolPage : ContentPageBase
{
	public AddPreviousSchoolPage(AddPreviousSchoolPageModel pageModel)
	{
		this.InitializeComponent();
		// Bindings declared in the XAML resolve against this page model.
		this.BindingContext = pageModel;
	}
}
