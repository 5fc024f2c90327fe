/*
 * Constructs the contact form page: the injected page model goes to the base, then XAML controls
 * load.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class ContactDataFormPage : ContentPageBase
{
	public ContactDataFormPage(ContactDataFormPageModel pageModel) : base (pageModel)
	{
		this.InitializeComponent();
	}
}
