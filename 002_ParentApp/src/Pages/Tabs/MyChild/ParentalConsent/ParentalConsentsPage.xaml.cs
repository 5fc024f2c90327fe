/*
 * Code-behind that builds the parental consents view from XAML and sets the received page model as
 * its binding source, inherited by the page's elements.
 */
using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.MyChild.ParentalConsent;
using Syncfusion.Maui.ListView;

namespace ParentApp.Pages.Tabs.MyChild.ParentalConsent
{
	public partial class ParentalConsentsPage : ContentPageBase
    {
		public ParentalConsentsPage(ParentalConsentsPageModel pageModel)
		{
			InitializeComponent();
			BindingContext = pageModel;
		}
	}
}
