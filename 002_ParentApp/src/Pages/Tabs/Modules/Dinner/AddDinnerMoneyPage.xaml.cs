/*
 * Binds the injected page model to the page and a separate sub-view model to the embedded
 * AddDinnerMoneyView.
 */
using ParentApp.Core.PageModels.Tabs.Modules.Dinner;
using ParentApp.Views.Dinner;
using AppFramework.Pages.Base;

namespace ParentApp.Pages.Tabs.Modules.Dinner;

public partial class AddDinnerMoneyPage : ContentPageBase
{
	public AddDinnerMoneyPage(AddDinnerMoneyPageModel pageModel) {
        InitializeComponent();
        BindingContext = pageModel;
        // The nested view gets its own context instead of inheriting the page model.
        AddDinnerMoneyView.BindingContext = pageModel.AddDinnerMoneyViewModel;
    }
}
