/*
 * Builds the page from XAML and binds it to the injected page model.
 */
namespace ParentApp.Pages.Tabs.Modules.WraparoundCare;

public partial class AddBalancePage : AppFramework.Pages.Base.ContentPageBase
{
    public AddBalancePage(ParentApp.Core.PageModels.Tabs.Modules.WraparoundCare.AddBalancePageModel pageModel)
    {
        InitializeComponent();
        base.BindingContext = pageModel;
        // Replaces the inherited context so the basket view binds to its own nested model.
        AddBasketViewMain.BindingContext = pageModel.AddBasketViewModel;
    }
}
