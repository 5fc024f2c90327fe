/*
 * Sets up the details page with its injected page model as binding context and a code-built item
 * template for the club charges layout.
 */
using Syncfusion.Maui.ListView;

using AppFramework.Pages.Base;
using ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare;

namespace ParentApp.Pages.Tabs.Modules.WraparoundCare;

public partial class WraparoundCareDetailsPage : ContentPageBase
{
    public WraparoundCareDetailsPage(WraparoundCareDetailsPageModel pageModel)
	{
		InitializeComponent();

		BindingContext = pageModel;
		// ClubChargesLayout is only assigned by InitializeComponent, so this must come after that
		// call.
		BindableLayout.SetItemTemplate(ClubChargesLayout, CreateClubChargeItemTemplate());
	}
}
