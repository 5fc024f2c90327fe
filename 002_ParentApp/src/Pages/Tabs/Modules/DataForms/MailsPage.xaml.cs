/*
 * Builds the mails page from its XAML and binds it to the given page model.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.DataForms;

namespace ParentApp.Pages.Tabs.Modules.DataForms;

public partial class MailsPage : ContentPageBase
{
	public MailsPage(MailsPageModel pageModel)
	{
		InitializeComponent();

		BindingContext = pageModel;
	}
}
