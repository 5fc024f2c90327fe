/*
 * Builds the compiled XAML view and binds it to the page model passed to the constructor.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AddLanguagePage : ContentPageBase
{
	#region Constructors

	public AddLanguagePage(AddLanguagePageModel pageModel)
	{
		InitializeComponent();
		// Bindings declared in the XAML on this page and its child elements resolve against this
		// page model.
		BindingContext = pageModel;
	}

	#endregion
}
