/*
 * Builds the behaviour details page from its XAML and binds its view to the page model passed in.
 */
using ParentApp.Core.PageModels.Tabs.MyChild.Behaviour;
using AppFramework.Pages.Base;

namespace ParentApp.Pages.Tabs.MyChild.Behaviour;

public partial class BehaviourDetailsPage : ContentPageBase
{
	public BehaviourDetailsPage(BehaviourDetailsPageModel pageModel)
	{
		InitializeComponent();
		BindingContext = pageModel;
	}
}
