/*
 * Builds the page from its XAML and binds it to the page model passed in by the constructor.
 */
using AppFramework.Pages.Base;

namespace ParentApp.Pages.Tabs.Store;

public partial class CardAddressPage : ContentPageBase
{
    public CardAddressPage(ParentApp.Core.PageModels.Tabs.Store.CardAddressPageModel cardAddressPageModel)
    {
        InitializeComponent();
        // Bindings declared in the XAML resolve against this page model's properties.
        BindingContext = cardAddressPageModel;
    }
}
